/*
 * Keeps a per-system cache of access records that is loaded lazily from the accesses transceiver
 * and indexed two ways: through the base entity collection, and through a lookup by key type and
 * then by key id. GetAccessesBySystem, CreateAccesses, UpdateAccesses and GetAccessesByID first
 * call CheckDataLoaded, which fetches the system's records once and sets DataLoaded. Later calls
 * reuse that cache until Reset clears the flag. Create, update and delete go to the transceiver,
 * and create and delete also keep both indexes in step.
 */
using ElvoTor.Services.Base;
using ElvoTor.DataModel;
using ElvoTor.Types.UI;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Services.Interfaces;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.Types.Accesses;

namespace ElvoTor.Services
{
	public class AccessesService : DataServiceBase<Accesses, AccessesID>, IAccessesService
	{
		/// <summary>
		/// Resolved from the service locator on first use, then kept in _transceiver for later
		/// calls.
		/// </summary>
		private IAccessesTransceiver Transceiver
		{
			get
			{
				if (_transceiver == null)
				{
					_transceiver = ServiceLocator.Current.GetService<IAccessesTransceiver>();
				}

				return _transceiver;
			}
		}
		private IAccessesTransceiver _transceiver;
		
		/// <summary>
		/// Second index over the same records, with the key type as the outer key and the key id as
		/// the inner key, so an access with AccessesID(K, 7) sits at _accesses[K][7].
		/// </summary>
		private Dictionary<AccessesKeyType, Dictionary<int, Accesses>> _accesses;

		#region Initialization

		public AccessesService() : base(ListEntityType.Accesses)
		{
			_accesses = new Dictionary<AccessesKeyType, Dictionary<int, Accesses>>();
		}

		public ObservableCollection<Accesses> GetAccessesBySystem(int idSystem)
		{
			CheckDataLoaded(idSystem);
			return Entities;
		}



		/// <summary>
		/// Loads first so that a load running after the add cannot clear the new record. The record
		/// is persisted through the transceiver before it enters the cache, so a throwing
		/// transceiver leaves the cache unchanged.
		/// </summary>
		public Accesses CreateAccesses(int idSystem, AccessesKeyType keyType, int idKey)
		{
			CheckDataLoaded(idSystem);
			Accesses Accesses = new Accesses();
			Accesses.IDSystem = idSystem;
			Accesses.ID = new AccessesID(keyType, idKey);
			this.Transceiver.CreateAccesses(Accesses);
            AddItemToEntity(keyType, idKey, Accesses);

            return Accesses;
		}

		public void UpdateAccesses(Accesses accesses)
		{
			CheckDataLoaded(accesses.IDSystem);
            this.Transceiver.UpdateAccesses(accesses);
		}

		public Accesses GetAccessesByID(int idSystem, AccessesKeyType keyType, int idKey)
		{
			CheckDataLoaded(idSystem);	
			return GetItemFromEntity(keyType, idKey);
		}

		public void DeleteAccesses(Accesses accesses)
		{
            // Cache entries are removed only when the cache is loaded, but the transceiver delete
            // runs in every case.
            if (DataLoaded) RemoveItemFromEntity(accesses.ID.KeyType, accesses.ID.IDKey, accesses);
            Transceiver.DeleteAccesses(accesses);
            

        }

        /// <summary>
        /// With forceReload the system is fetched again at once, and CheckDataLoaded clears the
        /// entities itself. Otherwise the entities are cleared and the next read reloads them.
        /// </summary>
        public void Reset(int idSystem, bool forceReload)
		{
			DataLoaded = false;
			_accesses.Clear();
			_accesses.Clear();
            if (forceReload)
            {
                CheckDataLoaded(idSystem);
                return;
            }
			ClearEntities();

        }

		/// <summary>
		/// Once DataLoaded is set, the idSystem argument is ignored until Reset clears the flag.
		/// LoadingData is true only during the fetch and is reset in finally. If the fetch throws,
		/// DataLoaded stays false, so the next call retries.
		/// </summary>
		private void CheckDataLoaded(int idSystem)
		{
			if (DataLoaded)
			{
				return;
			}
			
			try
			{
				LoadingData = true;
                ObservableCollection<Accesses> savedAccesses =Transceiver.GetAccessesBySystem(idSystem);
				int savedAccessesCount = savedAccesses.Count;
				ClearEntities();
				for (int i = 0; i < savedAccessesCount; i++)
				{
					AddItemToEntity(savedAccesses[i].ID.KeyType, savedAccesses[i].ID.IDKey, savedAccesses[i]);
				}
				DataLoaded = true;
			}
			finally
			{
				LoadingData = false;
			}
		}

        private void AddItemToEntity(AccessesKeyType keyType, int key, Accesses item)
        {
            AddEntity(item);
            // A second record with the same key type and key id makes Dictionary.Add throw, after
            // AddEntity has already received the item.
            if (!_accesses.TryGetValue(keyType, out Dictionary<int, Accesses> accessesKeyType))
            {
                Dictionary<int, Accesses> accessesMemberType = new Dictionary<int, Accesses>();
                accessesMemberType.Add(key, item);
                _accesses.Add(keyType, accessesMemberType);
                return;
            }
            accessesKeyType.Add(key, item);
            
        }

        /// <summary>
        /// Returns null when the key type has no inner dictionary or when the key id is absent from
        /// it.
        /// </summary>
        private Accesses GetItemFromEntity(AccessesKeyType keyType, int key)
        {
            if (!_accesses.TryGetValue(keyType, out Dictionary<int, Accesses> accessTypes))
            {
                //no esta creada la lista no hay elementos
                return null;
            }
            //existe la lista busco en la lista para el almacenamientro correcto
            if (!accessTypes.TryGetValue(key, out Accesses item))
            {
                //no y esta el storage no hay elementos
                return null;

            }
            return item;
        }

        /// <summary>
        /// Removes the item from the entity collection, then from the inner dictionary if its key
        /// type exists.
        /// </summary>
        private void RemoveItemFromEntity(AccessesKeyType keyType, int key, Accesses item)
        {
            RemoveEntity(item);
            if (!_accesses.TryGetValue(keyType, out Dictionary<int, Accesses> accessesKeyType))
            {
                bool Removed = _accesses.Remove(keyType);
				return;
            }
            bool Removed1 = accessesKeyType.Remove(key);


        }



        #endregion Initialization

    }

}
