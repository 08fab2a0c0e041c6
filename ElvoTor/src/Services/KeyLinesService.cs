/*
 * Keeps an in-memory cache of one system's key lines and sends every change on to a transceiver
 * resolved on first use from the service locator. Each public call starts with LoadData, which
 * fills the inherited entity list from the transceiver once and then reuses it until Reset clears
 * the DataLoaded flag. Reads are answered from that cached list, and writes change the cache and
 * also call the matching transceiver method.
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
	public class KeyLinesService : DataServiceBase<ElvoTor.DataModel.KeyLine, int>, IKeyLinesService
	{
		#region Members

		/// <summary>
		/// Stays null until the Transceiver property first resolves it.
		/// </summary>
		private ElvoTor.Transceivers.Interfaces.IKeyLinesTransceiver _Transceiver;

		#endregion

		#region Constructor

		public KeyLinesService()
				: base(ListEntityType.KeyLines)
		{
		}

		#endregion

		#region Private Properties

		private ElvoTor.Transceivers.Interfaces.IKeyLinesTransceiver Transceiver
		{
			get
			{
				// The transceiver is resolved lazily, so constructing the service never touches
				// the service locator.
				if (_Transceiver == null)
				{
					_Transceiver = ServiceLocator.Current.GetService<ElvoTor.Transceivers.Interfaces.IKeyLinesTransceiver>();
				}
				return _Transceiver;
			}
		}

		#endregion

		#region KeyLinesService Operations

		public ObservableCollection<KeyLine> GetKeyLinesBySystem(int idSystem)
		{
			LoadData(idSystem);
			return Entities;
		}

		public void UpdateKeyLine(KeyLine keyLine)
		{
			LoadData(keyLine.IDSystem);
			Transceiver.UpdateKeyLine(keyLine);
		}

		public KeyLine GetKeyLineByID(int idSystem, int idKeyLine)
		{
			LoadData(idSystem);
			return GetByID(idKeyLine);
		}

		public KeyLine GetKeyLineByExternalID(int idSystem, string externalID)
		{
			LoadData(idSystem);
			// A linear scan that returns the first key line whose IDExternal equals the argument
			// under string ==, or null when none matches.
			int cnt = Entities.Count;
			for (int i = 0; i < cnt; i++)
			{
				KeyLine keyLine = Entities[i];
				if (keyLine.IDExternal == externalID)
				{
					return keyLine;
				}
			}
			return null;
		}

		public void CreateKeyLine(KeyLine keyLine)
		{
			LoadData(keyLine.IDSystem);
			// The entity is added to the cache before the transceiver call, so it is already
			// visible locally if that call throws.
			AddEntity(keyLine);
			Transceiver.CreateKeyLine(keyLine);
		}

		public void DeleteKeyLine(KeyLine keyLine)
		{
			RemoveEntity(keyLine);
			Transceiver.DeleteKeyLine(keyLine);
		}

		public void Reset(int idSystem, bool forceReload)
		{
			// Clearing the flag alone forces the next LoadData to refetch; forceReload does that
			// at once, otherwise the list is emptied and refilled lazily.
			DataLoaded = false;
			if (forceReload)
			{
				LoadData(idSystem);
			}
			else
			{
				ClearEntities();
			}
		}

		#endregion

		#region Private Methods

		private void LoadData(int idSystem)
		{
			// Once loaded, idSystem is ignored, so a different system is only fetched after Reset.
			if (DataLoaded)
			{
				return;
			}
			try
			{
				LoadingData = true;
				ObservableCollection<KeyLine> allKeyLines = Transceiver.GetKeyLinesBySystem(idSystem);
				int totalRecords = allKeyLines.Count;
				ClearEntities();
				for (int i = 0; i < totalRecords; i++)
				{
					AddEntity(allKeyLines[i]);
				}
				DataLoaded = true;
			}
			finally
			{
				// Runs even if the transceiver throws, leaving DataLoaded false so the next call
				// retries the load.
				LoadingData = false;
			}
		}

		#endregion
	}
}
