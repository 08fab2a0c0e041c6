/*
 * Caches one Configuration fetched through a configuration transceiver and keeps that cache in
 * step with each read and write sent to the transceiver. The transceiver is resolved from the
 * service locator on first use. The Configuration property fetches only on its first read.
 * GetConfiguration always fetches again and replaces the cache. Each update command calls the
 * transceiver first and then stores the passed object or AA code in the cache.
 */
using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.DataModel;
using ElvoTor.Services.Base;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils;

namespace ElvoTor.Services
{
    public class ConfigurationService : ServiceBase, IConfigurationService
    {
        #region Private members

        /// <summary>
        /// Stays null until the Transceiver getter first runs, so the service locator must be able
        /// to resolve the transceiver by then, not at construction.
        /// </summary>
        private IConfigurationTransceiver _Transceiver = null;
        private IConfigurationTransceiver Transceiver
        {
            get
            {
                if (_Transceiver == null)
                {
                    _Transceiver = ServiceLocator.Current.GetService<IConfigurationTransceiver>();
                }
                return _Transceiver;
            }
        }

        #endregion Private members

        private Configuration _Configuration;
        /// <summary>
        /// After the first read, this returns the cached object without asking the transceiver
        /// again, until GetConfiguration or an update command replaces it.
        /// </summary>
        public Configuration Configuration
        {
            get
            {
                if (_Configuration == null)
                {
                    _Configuration = GetConfiguration();
                }
                return _Configuration;
            }
            private set { _Configuration = value; }
        }

        #region IConfigurationService Implementations

        #region Queries

        public void ResetIndexers()
        {
            Transceiver.ResetIndexers();
        }

        public AACode GetConfigurationAACode()
        {
            // The code is fetched before any full configuration load below, so it overwrites
            // whatever AACode that load brings in.
            AACode aaCode = Transceiver.GetConfigurationAACode();

            if (_Configuration == null)
            {
                _Configuration = GetConfiguration();
            }
            _Configuration.AACode = aaCode;

            return aaCode;
        }

        public Configuration GetConfiguration()
        {
            // Overwrites the cache every time, so later reads of Configuration return this fresh
            // object.
            _Configuration = Transceiver.GetConfiguration();

            return _Configuration;
        }

        #endregion Queries

        #region Commands

        public void UpdateConfiguration(Configuration configuration)
        {
            Transceiver.UpdateConfiguration(configuration);
            // The cache changes only after the transceiver call returns, so a throwing call leaves
            // the old cache in place.
            _Configuration = configuration;
        }

        public void UpdateConfigurationAACode(AACode aaCode)
        {
            Transceiver.UpdateConfigurationAACode(aaCode);

            if (_Configuration == null)
            {
                _Configuration = GetConfiguration();
            }
            // Patches the cached object in place, so holders of a reference from Configuration see
            // the new code.
            _Configuration.AACode = aaCode;
        }

        public void UpdateConfigurationCustomLockID(Configuration configuration)
        {
            LogManager.LogTechnical("ConfigurationService::UpdateConfigurationCustomLockID - Updating and storing CLIQ Lock ID Configuration");
            Transceiver.UpdateConfigurationCustomLockID(configuration);
            _Configuration = configuration;
        }
        #endregion Commands

        #endregion IConfigurationService Implementations
    }
}
