/*
 * Keeps the encrypted firmwares of one system in a dictionary keyed by firmware type, loaded from
 * the transceiver on the first call after construction or Reset. Writes go to the store first and
 * then to the dictionary, so at most one firmware per type is cached. Once loaded, the dictionary
 * is not refetched for another system ID until Reset is called.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.EncryptedFirmwares;
using ElvoTor.Utils.DependencyInjection;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ElvoTor.Services
{
    public class EncryptedFirmwaresService : IEncryptedFirmwaresService
    {
        #region Private props
        
        private ILogManager mLogManager;
        private IEncryptedFirmwaresTransceiver mTransceiver;

        private bool _LoadingData = false;
        private bool _DataLoaded = false;
        /// <summary>
        /// Keyed by firmware type, so a second firmware of the same type cannot be added through
        /// Add.
        /// </summary>
        private Dictionary<EncryptedFirmwareType, EncryptedFirmware> _Firmwares = new Dictionary<EncryptedFirmwareType, EncryptedFirmware>();

        #endregion

        #region Constructors

        /// <summary>
        /// Starts unloaded, so the first public call fetches from the store.
        /// </summary>
        public EncryptedFirmwaresService()
        {
            DataLoaded = false;
        }

        #endregion

        #region Properties
        
        private ILogManager LogManager
        {
            get
            {
                if (mLogManager == null)
                {
                    mLogManager = ServiceLocator.Current.GetService<ILogManager>();
                }

                return mLogManager;
            }
        }

        /// <summary>
        /// Resolved from the service locator on first use and reused afterwards.
        /// </summary>
        private IEncryptedFirmwaresTransceiver Transceiver
        {
            get
            {
                if (mTransceiver == null)
                {
                    mTransceiver = ServiceLocator.Current.GetService<IEncryptedFirmwaresTransceiver>();
                }

                return mTransceiver;
            }
        }

        public bool DataLoaded
        {
            get { return _DataLoaded; }
            set { _DataLoaded = value; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns a new collection built from the dictionary values. Changing it does not touch
        /// the cache, and its order is whatever the dictionary yields.
        /// </summary>
        public ObservableCollection<EncryptedFirmware> GetEncryptedFirmwaresBySystem(int idSystem)
        {
            LoadFirmwaresIfNecessary(idSystem);

            return new ObservableCollection<EncryptedFirmware>(_Firmwares.Values.ToList());
        }

        /// <summary>
        /// The store call comes first. If the type is already cached, Add then throws
        /// ArgumentException after the store has been written.
        /// </summary>
        public void CreateEncryptedFirmware(EncryptedFirmware encryptedFirmware)
        {
            LoadFirmwaresIfNecessary(encryptedFirmware.IDSystem);
            Transceiver.CreateEncryptedFirmware(encryptedFirmware);
            _Firmwares.Add(encryptedFirmware.Type, encryptedFirmware);
        }

        public void UpdateEncryptedFirmware(EncryptedFirmware encryptedFirmware)
        {
            LoadFirmwaresIfNecessary(encryptedFirmware.IDSystem);
            Transceiver.UpdateEncryptedFirmware(encryptedFirmware);
            // The indexer inserts the type when it is missing and replaces the cached firmware
            // when it is present.
            _Firmwares[encryptedFirmware.Type] = encryptedFirmware;
        }

        public EncryptedFirmware GetEncryptedFirmwareByType(int idSystem, EncryptedFirmwareType type)
        {
            LoadFirmwaresIfNecessary(idSystem);

            EncryptedFirmware firmware;
            // TryGetValue leaves firmware as null when the type is not cached, so null is
            // returned.
            _Firmwares.TryGetValue(type, out firmware);

            return firmware;
        }

        public void DeleteEncryptedFirmwaresBySystem(int idSystem)
        {
            LoadFirmwaresIfNecessary(idSystem);
            Transceiver.DeleteEncryptedFirmwaresBySystem(idSystem);
            _Firmwares.Clear();
        }

        /// <summary>
        /// idSystem is not used. Clearing and unsetting DataLoaded makes the next call refetch.
        /// </summary>
        public void Reset(int idSystem)
        {
            DataLoaded = false;
            _Firmwares.Clear();
        }

        #endregion

        #region Private methods
        
        private void LoadFirmwaresIfNecessary(int idSystem)
        {
            if (DataLoaded)
            {
                return;
            }

            try
            {
                _LoadingData = true;

                // Fetched before clearing, so a failing fetch keeps the old dictionary. Two
                // firmwares of the same type from the store make Add throw, and DataLoaded then
                // stays false.
                ObservableCollection<EncryptedFirmware> firmwares = Transceiver.GetEncryptedFirmwaresBySystem(idSystem);
                int count = firmwares.Count;
                _Firmwares.Clear();

                for (int i = 0; i < count; i++)
                {
                    _Firmwares.Add(firmwares[i].Type, firmwares[i]);
                }

                DataLoaded = true;
            }
            finally
            {
                _LoadingData = false;
            }
        }

        #endregion
    }
}
