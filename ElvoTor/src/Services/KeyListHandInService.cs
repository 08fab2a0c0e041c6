using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using ElvoTor.Types.UI;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Lists;

using ElvoTor.Utils.DependencyInjection;

using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.KeyList;

using ElvoTor.Services.Base;
using ElvoTor.Services.Interfaces;

namespace ElvoTor.Services
{
	/*
	 * Flattens the KeyLines of a system into a tree of KeyLine, MechanicalKey, KeyGroup and ElectronicKey entities for handing in keys,
	 * and encapsulates the behaviour to collapse and expand each node. Only handed out keys are listed, of one key holder when one is given.
	 */
	public class KeyListHandInService : DataServiceBase<KeyListItemAdapter, KeyListItemID>, IKeyListHandInService
	{
		#region Private properties

		private IKeyLinesService KeyLinesService => m_sKeyLinesService ?? (m_sKeyLinesService = ServiceLocator.Current.GetService<IKeyLinesService>());
		private IKeyLinesService m_sKeyLinesService;

		private IMechanicalKeysService MechanicalKeysService => m_sMechanicalKeysService ?? (m_sMechanicalKeysService = ServiceLocator.Current.GetService<IMechanicalKeysService>());
		private IMechanicalKeysService m_sMechanicalKeysService;

		private IKeyGroupsService KeyGroupsService => m_sKeyGroupsService ?? (m_sKeyGroupsService = ServiceLocator.Current.GetService<IKeyGroupsService>());
		private IKeyGroupsService m_sKeyGroupsService;

		private IElectronicKeysService ElectronicKeysService => m_sElectronicKeysService ?? (m_sElectronicKeysService = ServiceLocator.Current.GetService<IElectronicKeysService>());
		private IElectronicKeysService m_sElectronicKeysService;

		private ObservableCollection<KeyListItemAdapter> m_lcInternalHandInNormal;
		private ObservableCollection<KeyListItemAdapter> m_lcInternalHandInNormalNoChildren;
		private KeyListDataMode m_eInternalDataMode;

		// Key holder (0 for every holder) and keys already selected, which are left out of the list.
		private int m_iIDPerson;
		private List<object> m_lKeys = new List<object>();

		#endregion Private properties

		#region Constructor

		public KeyListHandInService() : base(ListEntityType.KeyList)
		{
			m_lcInternalHandInNormal = new ObservableCollection<KeyListItemAdapter>();
			m_lcInternalHandInNormalNoChildren = new ObservableCollection<KeyListItemAdapter>();
			m_eInternalDataMode = KeyListDataMode.Normal;
		}

		#endregion Constructor

		#region Public methods

		public void SetDataMode(ObservableCollection<KeyListItemAdapter> baseList, KeyListDataMode dataMode)
		{
			m_lcInternalHandInNormal = baseList;
			m_lcInternalHandInNormalNoChildren.Clear();
			for (int i = 0; i < baseList.Count; i++)
			{
				m_lcInternalHandInNormalNoChildren.Add(baseList[i]);
			}
			m_eInternalDataMode = dataMode;
		}

		public ObservableCollection<KeyListItemAdapter> GetKeyListBySystem(int idSystem)
		{
			return GetKeyListBySystem(idSystem, 0, new List<object>());
		}

		/// <summary>
		/// The list is rebuilt on every call, because the key holder and the selected keys may change.
		/// </summary>
		public ObservableCollection<KeyListItemAdapter> GetKeyListBySystem(int idSystem, int idPerson, List<object> keys)
		{
			m_iIDPerson = idPerson;
			m_lKeys = keys ?? new List<object>();

			try
			{
				LoadingData = true;

				ObservableCollection<KeyLine> lcKeyLines = KeyLinesService.GetKeyLinesBySystem(idSystem);
				ClearEntities();

				for (int i = 0; i < lcKeyLines.Count; i++)
				{
					if (InternalKeyLineHasHandedOutKey(lcKeyLines[i]))
					{
						AddEntity(new KeyListItemKeyLineAdapter(lcKeyLines[i]));
					}
				}

				DataLoaded = true;
			}
			finally
			{
				LoadingData = false;
			}

			return Entities;
		}

		public void OpenNode(KeyListItemKeyLineAdapter keyLineAdapter)
		{
			try
			{
				KeyLine keyLine = keyLineAdapter.UnderlyingKeyLine;
				int idx = InternalGetIndexOfItem(keyLineAdapter);

				switch (m_eInternalDataMode)
				{
					case KeyListDataMode.HandInNormal:

						int qty = 0;

						if (keyLine.MechanicalKeyQty > 0)
						{
							foreach (MechanicalKey mechanicalKey in MechanicalKeysService.GetMechanicalKeysByKeyLine(keyLine))
							{
								if (InternalIsKeyToHandIn(mechanicalKey.ID, KeyListItemType.MechanicalKey, mechanicalKey.Status, mechanicalKey.IDKeyHolder))
								{
									InsertEntity(idx + 1 + qty, new KeyListItemMechanicalKeyAdapter(mechanicalKey));
									qty++;
								}
							}
						}

						if (keyLine.KeyGroupQty > 0)
						{
							foreach (KeyGroup keyGroup in KeyGroupsService.GetKeyGroupsByKeyLine(keyLine))
							{
								if (InternalKeyGroupHasHandedOutKey(keyGroup))
								{
									InsertEntity(idx + 1 + qty, new KeyListItemKeyGroupAdapter(keyGroup));
									qty++;
								}
							}
						}

						break;

					case KeyListDataMode.HandInFiltered:

						for (int i = 0; i < m_lcInternalHandInNormalNoChildren.Count; i++)
						{
							KeyListItemAdapter item = m_lcInternalHandInNormalNoChildren[i];

							if ((item is KeyListItemMechanicalKeyAdapter && ((KeyListItemMechanicalKeyAdapter)item).UnderlyingMechanicalKey.IDKeyLine == keyLineAdapter.ID.ID) ||
								(item is KeyListItemKeyGroupAdapter && ((KeyListItemKeyGroupAdapter)item).UnderlyingKeyGroup.IDKeyLine == keyLineAdapter.ID.ID))
							{
								if (item is KeyListItemKeyGroupAdapter)
								{
									item.NodeState = ListNodeState.Closed;
								}
								m_lcInternalHandInNormal.Insert(idx + 1, item);
								idx++;
							}
						}

						break;
				}
			}
			catch (Exception e)
			{
				LogManager.LogException(e);
				MessageDialogManager.ShowError(LanguageManager[GENERAL.KeyList.LOAD]);
			}
		}

		public void OpenNode(KeyListItemKeyGroupAdapter keyGroupAdapter)
		{
			try
			{
				KeyGroup keyGroup = keyGroupAdapter.UnderlyingKeyGroup;
				int idx = InternalGetIndexOfItem(keyGroupAdapter);

				if (keyGroup.ElectronicKeyQty <= 0)
				{
					return;
				}

				switch (m_eInternalDataMode)
				{
					case KeyListDataMode.HandInNormal:

						int qty = 0;
						foreach (ElectronicKey electronicKey in ElectronicKeysService.GetElectronicKeysByKeyGroup(keyGroup))
						{
							if (InternalIsKeyToHandIn(electronicKey.ID, KeyListItemType.ElectronicKey, electronicKey.Status, electronicKey.IDKeyHolder))
							{
								InsertEntity(idx + 1 + qty, new KeyListItemElectronicKeyAdapter(electronicKey));
								qty++;
							}
						}

						break;

					case KeyListDataMode.HandInFiltered:

						for (int i = 0; i < m_lcInternalHandInNormalNoChildren.Count; i++)
						{
							KeyListItemElectronicKeyAdapter item = m_lcInternalHandInNormalNoChildren[i] as KeyListItemElectronicKeyAdapter;

							if (item != null && item.UnderlyingElectronicKey.IDKeyGroup == keyGroupAdapter.ID.ID)
							{
								m_lcInternalHandInNormal.Insert(idx + 1, item);
								idx++;
							}
						}

						break;
				}
			}
			catch (Exception e)
			{
				LogManager.LogException(e);
				MessageDialogManager.ShowError(LanguageManager[GENERAL.KeyList.LOAD]);
			}
		}

		public void CloseNode(KeyListItemKeyLineAdapter keyLineAdapter)
		{
			// Children of a key line run up to the next key line.
			InternalCloseNode(InternalGetIndexOfItem(keyLineAdapter), type => type == KeyListItemType.KeyLine);
		}

		public void CloseNode(KeyListItemKeyGroupAdapter keyGroupAdapter)
		{
			// Children of a key group are the electronic keys right after it.
			InternalCloseNode(InternalGetIndexOfItem(keyGroupAdapter), type => type != KeyListItemType.ElectronicKey);
		}

		/// <summary>
		/// Called when the selected keys change, so the list is reloaded on the next request.
		/// </summary>
		public void KeySelected()
		{
			ClearEntities();
			DataLoaded = false;
		}

		#endregion Public methods

		#region Private methods

		private void InternalCloseNode(int idx, Func<KeyListItemType, bool> isBoundary)
		{
			try
			{
				ObservableCollection<KeyListItemAdapter> list = (m_eInternalDataMode == KeyListDataMode.HandInNormal) ? Entities : m_lcInternalHandInNormal;

				int elements = 0;
				for (int i = idx + 1; i < list.Count && !isBoundary(list[i].ID.ItemType); i++)
				{
					++elements;
				}

				switch (m_eInternalDataMode)
				{
					case KeyListDataMode.HandInNormal:
						RemoveEntitiesAt(idx + 1, elements);
						break;

					case KeyListDataMode.HandInFiltered:
						for (int i = 0; i < elements; i++)
						{
							m_lcInternalHandInNormal.RemoveAt(idx + 1);
						}
						break;
				}
			}
			catch (Exception e)
			{
				LogManager.LogException(e);
				MessageDialogManager.ShowError(LanguageManager[GENERAL.KeyList.LOAD]);
			}
		}

		private int InternalGetIndexOfItem(KeyListItemAdapter adapter)
		{
			return (m_eInternalDataMode == KeyListDataMode.HandInNormal) ? Entities.IndexOf(adapter) : m_lcInternalHandInNormal.IndexOf(adapter);
		}

		/// <summary>
		/// A key is listed when it is handed out, to the given key holder if there is one, and is not
		/// among the keys already selected (as adapters or as keys).
		/// </summary>
		private bool InternalIsKeyToHandIn(int idKey, KeyListItemType type, KeyStatus status, int idKeyHolder)
		{
			if (status != KeyStatus.HandedOut)
			{
				return false;
			}

			if (m_iIDPerson != 0 && idKeyHolder != m_iIDPerson)
			{
				return false;
			}

			foreach (object key in m_lKeys)
			{
				if ((key is KeyListItemAdapter && ((KeyListItemAdapter)key).ID.ID == idKey && ((KeyListItemAdapter)key).ID.ItemType == type) ||
					(type == KeyListItemType.MechanicalKey && key is MechanicalKey && ((MechanicalKey)key).ID == idKey) ||
					(type == KeyListItemType.ElectronicKey && key is ElectronicKey && ((ElectronicKey)key).ID == idKey))
				{
					return false;
				}
			}

			return true;
		}

		private bool InternalKeyLineHasHandedOutKey(KeyLine keyLine)
		{
			if (keyLine.MechanicalKeyQty > 0)
			{
				foreach (MechanicalKey mechanicalKey in MechanicalKeysService.GetMechanicalKeysByKeyLine(keyLine))
				{
					if (InternalIsKeyToHandIn(mechanicalKey.ID, KeyListItemType.MechanicalKey, mechanicalKey.Status, mechanicalKey.IDKeyHolder))
					{
						return true;
					}
				}
			}

			if (keyLine.KeyGroupQty > 0)
			{
				foreach (KeyGroup keyGroup in KeyGroupsService.GetKeyGroupsByKeyLine(keyLine))
				{
					if (InternalKeyGroupHasHandedOutKey(keyGroup))
					{
						return true;
					}
				}
			}

			return false;
		}

		private bool InternalKeyGroupHasHandedOutKey(KeyGroup keyGroup)
		{
			if (keyGroup.ElectronicKeyQty > 0)
			{
				foreach (ElectronicKey electronicKey in ElectronicKeysService.GetElectronicKeysByKeyGroup(keyGroup))
				{
					if (InternalIsKeyToHandIn(electronicKey.ID, KeyListItemType.ElectronicKey, electronicKey.Status, electronicKey.IDKeyHolder))
					{
						return true;
					}
				}
			}

			return false;
		}

		#endregion Private methods
	}
}
