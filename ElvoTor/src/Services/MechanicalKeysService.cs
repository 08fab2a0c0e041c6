/*
 * Caches one system's mechanical keys in the inherited entity list and also in ParentIndex, which
 * groups each key under its key line ID. LoadData fills both structures from a transceiver once,
 * and later calls read from them until Reset clears the DataLoaded flag. Create, delete, update
 * and re-parent calls change the cached list or the index and pass each change to the transceiver.
 * The lookups by key line and the previous-assignment queries read only ParentIndex, so they
 * depend on the index staying in step with the list.
 */
using ElvoTor.DataModel;
using System.Collections.ObjectModel;
using ElvoTor.Types.UI;
using ElvoTor.UIModel.EntityStructures; 
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Services.Base;
using ElvoTor.Services.Interfaces;

namespace ElvoTor.Services
{
	public class MechanicalKeysService : DataServiceBase<ElvoTor.DataModel.MechanicalKey, int>, IMechanicalKeysService
	{
		#region Members

		private ElvoTor.Transceivers.Interfaces.IMechanicalKeysTransceiver _Transceiver;
		/// <summary>
		/// Keyed by key line ID, then by key ID, and holds the key objects themselves.
		/// </summary>
		private ChildItemIndex<int, int, MechanicalKey> ParentIndex = new ChildItemIndex<int, int, MechanicalKey>();
		#endregion

		#region Constructor

		public MechanicalKeysService()
				: base(ListEntityType.MechanicalKeys)
		{
		}

		#endregion

		#region Private Properties

		private ElvoTor.Transceivers.Interfaces.IMechanicalKeysTransceiver Transceiver
		{
			get
			{
				if (_Transceiver == null)
				{
					_Transceiver = ServiceLocator.Current.GetService<ElvoTor.Transceivers.Interfaces.IMechanicalKeysTransceiver>();
				}
				return _Transceiver;
			}
		}

		#endregion

		#region MechanicalKeysService Operations

		public ObservableCollection<MechanicalKey> GetMechanicalKeysBySystem(int idSystem)
		{
			LoadData(idSystem);
			return Entities;
		}

		public void UpdateMechanicalKey(MechanicalKey mechanicalKey)
		{
			LoadData(mechanicalKey.IDSystem);
			Transceiver.UpdateMechanicalKey(mechanicalKey);
		}

		public void ChangeParentKeyLine(int idSystem, MechanicalKey mechanicalKey, int fromIDKeyLine, int toIDKeyLine)
		{
			LoadData(mechanicalKey.IDSystem);
			// The key is moved from its old key line to the new one in the index before the change
			// is sent, so later calls to GetMechanicalKeysByKeyLine see the new grouping.
			ParentIndex.RemoveChildren(fromIDKeyLine, mechanicalKey.ID);
			ParentIndex.AddChildItem(toIDKeyLine, mechanicalKey.ID, mechanicalKey);
			Transceiver.UpdateMechanicalKey(mechanicalKey);
		}

		public ObservableCollection<MechanicalKey> GetMechanicalKeysByKeyLine(KeyLine keyLine)
		{
			LoadData(keyLine.IDSystem);
			// The result comes from the index, not from filtering Entities, so it reflects the
			// most recent ChangeParentKeyLine and CreateMechanicalKey calls.
			return ParentIndex.GetChildren(keyLine.ID);
		}
		
		public MechanicalKey GetMechanicalKeyByExternalID(int idSystem, string externalID)
		{
			LoadData(idSystem);
			int cnt = Entities.Count;
			for (int i = 0; i < cnt; i++)
			{
				MechanicalKey key = Entities[i];
				if (key.IDExternal == externalID)
				{
					return key;
				}
			}
			return null;
		}

		/// <summary>
		/// Builds a new collection on every call, holding the keys whose IDKeyHolder equals
		/// idPerson; it is empty when the person holds no keys.
		/// </summary>
		public ObservableCollection<MechanicalKey> GetMechanicalKeysInPossessionBySystem(int idSystem, int idPerson)
		{
			LoadData(idSystem);
			ObservableCollection<MechanicalKey> mechanicalKeysInPossession = new ObservableCollection<MechanicalKey>();
			foreach (MechanicalKey mechanicalKey in Entities)
			{
				if (mechanicalKey.IDKeyHolder == idPerson)
				{
					mechanicalKeysInPossession.Add(mechanicalKey);
				}
			}
			return mechanicalKeysInPossession;
		}

		public MechanicalKey GetMechanicalKeyByID(int idSystem, int id)
		{
			LoadData(idSystem);
			return GetByID(id);
		}

		public void CreateMechanicalKey(MechanicalKey mechanicalKey)
		{
			// The key is created through the transceiver first, and only after that is it added to
			// the cache.
			Transceiver.CreateMechanicalKey(mechanicalKey);
			// When nothing is cached yet, the full reload fetches the set rather than adding this
			// key on its own; when data is already loaded, the key is appended to both the list
			// and the index.
			if (!DataLoaded)
			{
				LoadData(mechanicalKey.IDSystem);
			}
			else
			{
				AddEntity(mechanicalKey);
				ParentIndex.AddChildItem(mechanicalKey.IDKeyLine, mechanicalKey.ID, mechanicalKey);
			}
		}
		
		public bool WasMechanicalAssignedToKeyLine(int idSystem, int idMechanicalKey, int idKeyLine)
		{
			// This reads the index as it is at the moment and does not call LoadData first.
			ObservableCollection<MechanicalKey> keys = ParentIndex.GetChildren(idKeyLine);
			int cnt = keys.Count;
			for(int i=0; i<cnt; i++)
			{
				if(keys[i].ID == idMechanicalKey)
				{
					return true;
				}
			}
			return false;
		}

		public int GetPreviousAssignedKeyLine(MechanicalKey mechanicalKey)
		{
			return ParentIndex.GetParentOfChildren(mechanicalKey);
		}

		public void RemoveMechanicalKeyFromMemory(MechanicalKey mechanicalKey)
		{
			RemoveEntity(mechanicalKey);
			// The key is removed from the index under its current IDKeyLine, so that value has to
			// match the key line the key was indexed under.
			ParentIndex.RemoveChildren(mechanicalKey.IDKeyLine, mechanicalKey.ID);
		}

		public void DeleteMechanicalKey(MechanicalKey mechanicalKey)
		{
			// When nothing is loaded, there is no cache to update, and only the transceiver delete
			// runs.
			if (DataLoaded)
			{
				RemoveMechanicalKeyFromMemory(mechanicalKey);
			}
			Transceiver.DeleteMechanicalKey(mechanicalKey);
		}

		public void Reset(int idSystem, bool forceReload)
		{
			DataLoaded = false;
			if (forceReload)
			{
				LoadData(idSystem);
			}
			else
			{
				ClearEntities();
				// The index is cleared together with the list so that neither one keeps keys from
				// the previous load.
				ParentIndex.Clear();
			}
		}
		#endregion

		#region Private Methods

		private void LoadData(int idSystem)
		{
			if (DataLoaded)
			{
				return;
			}
			try
			{
				LoadingData = true;
				ObservableCollection<MechanicalKey> allMechanicalKeys = Transceiver.GetMechanicalKeysBySystem(idSystem);
				int totalRecords = allMechanicalKeys.Count;
				ClearEntities();
				// Both structures are cleared and then rebuilt together, so each loaded key is in
				// the list and also indexed under its IDKeyLine.
				ParentIndex.Clear();
				for (int i = 0; i < totalRecords; i++)
				{
					MechanicalKey mechanicalKey = allMechanicalKeys[i];
					AddEntity(allMechanicalKeys[i]);
					ParentIndex.AddChildItem(mechanicalKey.IDKeyLine, mechanicalKey.ID, mechanicalKey);
				}
				DataLoaded = true;
			}
			finally
			{
				// Runs even when the fetch throws; DataLoaded then stays false and the next call
				// tries the load again.
				LoadingData = false;
			}
		}
		#endregion
	}
}
