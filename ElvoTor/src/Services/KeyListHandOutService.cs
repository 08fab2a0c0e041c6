using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

using ElvoTor.Types.UI;
using ElvoTor.Types.Keys;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Types.Lists;

using ElvoTor.Utils;
using ElvoTor.Utils.DependencyInjection;

using ElvoTor.Managers;
using ElvoTor.Managers.Parameters;
using ElvoTor.Managers.Parameters.Interfaces;

using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.KeyList;

using ElvoTor.Services.Base;
using ElvoTor.Services.Interfaces;

using ElvoTor.Parameters.HandOutIn;


namespace ElvoTor.Services
{
	/*
	 * Flattens the KeyLines of a system into a tree of KeyLine, MechanicalKey, KeyGroup and ElectronicKey entities for handing out keys,
	 * and encapsulates the behaviour to collapse and expand each node.
	 */
	public class KeyListHandOutService : DataServiceBase<KeyListItemAdapter, KeyListItemID>, IKeyListHandOutService
	{
		#region Private properties

		private IKeyLinesService KeyLinesService
		{
			get
			{
				if (m_sKeyLinesService == null)
				{
					m_sKeyLinesService = ServiceLocator.Current.GetService<IKeyLinesService>();
				}

				return m_sKeyLinesService;
			}
		}
		private IKeyLinesService m_sKeyLinesService;

		private IMechanicalKeysService MechanicalKeysService
		{
			get
			{
				if (m_sMechanicalKeysService == null)
				{
					m_sMechanicalKeysService = ServiceLocator.Current.GetService<IMechanicalKeysService>();
				}

				return m_sMechanicalKeysService;
			}
		}
		private IMechanicalKeysService m_sMechanicalKeysService;

		private IKeyGroupsService KeyGroupsService
		{
			get
			{
				if (m_sKeyGroupsService == null)
				{
					m_sKeyGroupsService = ServiceLocator.Current.GetService<IKeyGroupsService>();
				}

				return m_sKeyGroupsService;
			}
		}
		private IKeyGroupsService m_sKeyGroupsService;

		private IElectronicKeysService ElectronicKeysService
		{
			get
			{
				if (m_sElectronicKeysService == null)
				{
					m_sElectronicKeysService = ServiceLocator.Current.GetService<IElectronicKeysService>();
				}

				return m_sElectronicKeysService;
			}
		}
		private IElectronicKeysService m_sElectronicKeysService;

		private ObservableCollection<KeyListItemAdapter> m_lcInternalHandOutNormal;
		private ObservableCollection<KeyListItemAdapter> m_lcInternalHandOutNormalNoChildren;
		private KeyListDataMode m_eInternalDataMode;

		#endregion Private member variables

		#region Constructor

		public KeyListHandOutService() : base(ListEntityType.KeyList)
		{
			m_lcInternalHandOutNormal = new ObservableCollection<KeyListItemAdapter>();
			m_lcInternalHandOutNormalNoChildren = new ObservableCollection<KeyListItemAdapter>();
			m_eInternalDataMode = KeyListDataMode.Normal;
		}

		#endregion Constructor

		#region Data mode

		/// <summary>
		/// The list passed in is kept by reference, so later expansions and collapses change the
		/// caller's collection directly.
		/// </summary>
		public void SetDataMode(ObservableCollection<KeyListItemAdapter> baseList, KeyListDataMode dataMode)
		{
			m_lcInternalHandOutNormal = baseList;
			// The snapshot is a separate copy taken at this moment. Filtered-mode expansion pulls
			// child rows back from it, and rebuilding restores key lines from it, so it has to
			// hold the full set of rows.
			m_lcInternalHandOutNormalNoChildren.Clear();
			for (int i = 0; i < baseList.Count; i++)
			{
				m_lcInternalHandOutNormalNoChildren.Add(baseList[i]);
			}
			m_eInternalDataMode = dataMode;
		}

		#endregion Data mode

		#region Public methods

		/// <summary>
		/// Returns the cached Entities unless nothing is loaded yet or force is true.
		/// </summary>
		public ObservableCollection<KeyListItemAdapter> GetKeyListBySystem(int idSystem, bool force = false)
		{
			this.InternalGetKeyListBySystem(idSystem, force);
			return Entities;
		}

		/// <summary>
		/// Node expansion.
		/// </summary>
		/// <param name="keyLineAdapter"></param>
		public void OpenNode(KeyListItemKeyLineAdapter keyLineAdapter)
		{
			try
			{
				// Get the underlying KeyLine
				KeyLine keyLine = keyLineAdapter.UnderlyingKeyLine;

				// The key group step reuses this index. If the mechanical key step set it, the
				// second lookup is skipped.
				int idx = -1;

				// This counts every row inserted under the key line, key groups included. Key
				// groups therefore go below the mechanical keys. For example, with the key line at
				// 4 and two in-stock keys, the rows go to 5 and 6, and the first group goes to 7.
				int qtyMechanicalKeys = 0;

				// PART 1:
				// GATHER MECHANICAL KEYS
				if (keyLine.MechanicalKeyQty > 0)
				{
					switch (m_eInternalDataMode)
					{

						case KeyListDataMode.Normal:

							// Do nothing

							break;

						case KeyListDataMode.Filtered:

							// Do nothin

							break;

						case KeyListDataMode.HandOutNormal:

							// This loads the system's mechanical keys into the service when they
							// are not loaded yet. The per-key-line lookup below relies on that.
							InternalGetMechanicalKeysBySystem(keyLine.IDSystem);

							// Get the complete list of mechanical key entities

							ObservableCollection<MechanicalKey> lcMechanicalKeys = MechanicalKeysService.GetMechanicalKeysByKeyLine(keyLine);

							// Find index of selected KeyLine by sequentially looking for a match with 'name'
							idx = InternalGetIndexOfItem(keyLineAdapter);

							int iKeysCount = lcMechanicalKeys.Count;

							for (int i = 0; i < iKeysCount; i++)
							{
								if (lcMechanicalKeys[i].Status == KeyStatus.InStock)
								{
									// Only keys in stock get a row. Each new row goes just below
									// the previous one, which keeps the service's order.
									InsertEntity(idx + 1 + qtyMechanicalKeys, new KeyListItemMechanicalKeyAdapter(lcMechanicalKeys[i]));
									qtyMechanicalKeys++;
								}
							}

							break;

						case KeyListDataMode.HandOutFiltered:

							// Find index of selected KeyLine by sequentially looking for a match with 'name'
							idx = InternalGetIndexOfItem(keyLineAdapter);

							for (int i = 0; i < m_lcInternalHandOutNormalNoChildren.Count; i++)
							{
								if (m_lcInternalHandOutNormalNoChildren[i].ID.ItemType == KeyListItemType.MechanicalKey)
								{

									KeyListItemMechanicalKeyAdapter testKeyMechanicalHandOutNoChildren = m_lcInternalHandOutNormalNoChildren[i] as KeyListItemMechanicalKeyAdapter;

									if (testKeyMechanicalHandOutNoChildren.UnderlyingMechanicalKey.IDKeyLine == keyLineAdapter.ID.ID)
									{
										// Inserting at idx + 1 and then moving idx forward keeps
										// the snapshot's order. The same row objects are reused,
										// not rebuilt.
										m_lcInternalHandOutNormal.Insert(idx + 1, m_lcInternalHandOutNormalNoChildren[i]);
										idx++;
									}
								}

							}

							break;

					}

				}

				// PART 2:
				// GATHER KEY GROUPS
				if (keyLine.KeyGroupQty > 0)
				{
					switch (m_eInternalDataMode)
					{

						case KeyListDataMode.Normal:

							// Do nothing

							break;

						case KeyListDataMode.Filtered:

							// Do nothin

							break;

						case KeyListDataMode.HandOutNormal:

							// This loads the system's key groups into the service before the
							// per-key-line lookup.
							InternalGetKeyGroupsBySystem(keyLine.IDSystem);

							// Get the complete list of key group entities
							ObservableCollection<KeyGroup> lcKeyGroups = KeyGroupsService.GetKeyGroupsByKeyLine(keyLine);

							if (idx == -1)
							{
								// Find index of selected KeyLine by sequentially looking for a match with 'name'
								idx = InternalGetIndexOfItem(keyLineAdapter);
							}

							int iKeysCount = lcKeyGroups.Count;

							for (int i = 0; i < iKeysCount; i++)
							{
								// A group only gets a row when it holds at least one functional
								// electronic key in stock. Groups with only mechanical or
								// unprogrammed keys stay hidden.
								if (InternalKeyGroupHasInStockTraditionalKey(lcKeyGroups[i]))
								{
									InsertEntity(idx + 1 + qtyMechanicalKeys, new KeyListItemKeyGroupAdapter(lcKeyGroups[i]));
									qtyMechanicalKeys++;
								}
							}

							break;

						case KeyListDataMode.HandOutFiltered:

							if (idx == -1)
							{
								// Find index of selected KeyLine by sequentially looking for a match with 'name'
								idx = InternalGetIndexOfItem(keyLineAdapter);
							}

							for (int i = 0; i < m_lcInternalHandOutNormalNoChildren.Count; i++)
							{
								if (m_lcInternalHandOutNormalNoChildren[i].ID.ItemType == KeyListItemType.KeyGroup)
								{
									KeyListItemKeyGroupAdapter testKeyGroupHandOutNoChildren = m_lcInternalHandOutNormalNoChildren[i] as KeyListItemKeyGroupAdapter;

									if (testKeyGroupHandOutNoChildren.UnderlyingKeyGroup.IDKeyLine == keyLineAdapter.ID.ID)
									{
										// The group comes back without its electronic keys, so it
										// is marked closed. Otherwise it would show as expanded
										// with no children.
										m_lcInternalHandOutNormalNoChildren[i].NodeState = ListNodeState.Closed;
										m_lcInternalHandOutNormal.Insert(idx + 1, m_lcInternalHandOutNormalNoChildren[i]);
										idx++;
									}
								}
							}

							break;

					}

				}

				// If no selection parameter exists, this empty list makes the removal loop below
				// do nothing.
				HandOutSelectKeyListParameter parameter = new HandOutSelectKeyListParameter(new List<object>());

				if (ServiceLocator.Current.GetService<IParameterManager>().ExistsParameter<HandOutSelectKeyListParameter>())
				{
					parameter = ServiceLocator.Current.GetService<IParameterManager>().GetParameter<HandOutSelectKeyListParameter>();
					ServiceLocator.Current.GetService<IParameterManager>().AddParameter(parameter);
				}

				// Keys the user already selected are removed from the visible list. The selection
				// can hold either adapters or raw keys, so both are matched by ID and item type.
				for (int i = 0; i < parameter.Keys.Count; i++)
				{
					if (parameter.Keys[i] is KeyListItemMechanicalKeyAdapter)
					{
						KeyListItemMechanicalKeyAdapter adapter = parameter.Keys[i] as KeyListItemMechanicalKeyAdapter;

						KeyListItemAdapter entity = m_lcInternalHandOutNormal.ToList().Find(c => (c.ID.ID == adapter.ID.ID && c.ID.ItemType == KeyListItemType.MechanicalKey));
						// When no row matches, Find returns null and Remove returns false, so the
						// list stays as it is.
						bool bResult = m_lcInternalHandOutNormal.Remove(entity);
					}
					else if (parameter.Keys[i] is MechanicalKey)
					{
						MechanicalKey mechanicalKey = parameter.Keys[i] as MechanicalKey;

						KeyListItemAdapter entity = m_lcInternalHandOutNormal.ToList().Find(c => (c.ID.ID == mechanicalKey.ID && c.ID.ItemType == KeyListItemType.MechanicalKey));
						bool bResult = m_lcInternalHandOutNormal.Remove(entity);
					}
				}
			}
			catch (Exception e)
			{
				LogManager.LogException(e);
				MessageDialogManager.ShowError(LanguageManager[GENERAL.KeyList.LOAD]);
				// On any failure the list is rebuilt to show key lines only. This drops all
				// expansions.
				this.InternalOpenNode();
			}
		}

		/// <summary>
		/// Node expansion.
		/// </summary>
		/// <param name="keyGroupAdapter"></param>
		public void OpenNode(KeyListItemKeyGroupAdapter keyGroupAdapter)
		{
			try
			{
				// Get the underlying KeyGroup
				KeyGroup keyGroup = keyGroupAdapter.UnderlyingKeyGroup;
				int idx = -1;

				// This is the offset below the group row, so electronic keys keep the service's
				// order.
				int qtyElectronicKeys = 0;

				if (keyGroup.ElectronicKeyQty > 0)
				{
					switch (m_eInternalDataMode)
					{

						case KeyListDataMode.Normal:

							// Do nothing

							break;

						case KeyListDataMode.HandOutNormal:

							// This loads the system's electronic keys into the service before the
							// per-group lookup.
							InternalGetElectronicKeysBySystem(keyGroup.IDSystem);

							// Get the complete list of key group entities
							ObservableCollection<ElectronicKey> lcElectronicKeys = ElectronicKeysService.GetElectronicKeysByKeyGroup(keyGroup);

							// Find index of selected KeyLine by sequentially looking for a match with 'name'
							idx = InternalGetIndexOfItem(keyGroupAdapter);

							int iKeysCount = lcElectronicKeys.Count;

							for (int i = 0; i < iKeysCount; i++)
							{
								if (lcElectronicKeys[i].Status == KeyStatus.InStock)
								{
									// Only keys that are both in stock and programmed as
									// functional are offered.
									if (lcElectronicKeys[i].ProgrammedMode == CLIQAPIProgrammingMode.Functional)
									{
										InsertEntity(idx + 1 + qtyElectronicKeys, new KeyListItemElectronicKeyAdapter(lcElectronicKeys[i]));
										qtyElectronicKeys++;
									}
								}
							}

							break;

						case KeyListDataMode.HandOutFiltered:

							// Find index of selected KeyLine by sequentially looking for a match with 'name'
							idx = InternalGetIndexOfItem(keyGroupAdapter);

							for (int i = 0; i < m_lcInternalHandOutNormalNoChildren.Count; i++)
							{
								if (m_lcInternalHandOutNormalNoChildren[i].ID.ItemType == KeyListItemType.ElectronicKey)
								{
									KeyListItemElectronicKeyAdapter testKeyElectronicHandOutNoChildren = m_lcInternalHandOutNormalNoChildren[i] as KeyListItemElectronicKeyAdapter;

									if (testKeyElectronicHandOutNoChildren.UnderlyingElectronicKey.IDKeyGroup == keyGroupAdapter.ID.ID)
									{
										// Same as for key lines: each row goes after the previous
										// one, and the snapshot's order is kept.
										m_lcInternalHandOutNormal.Insert(idx + 1, m_lcInternalHandOutNormalNoChildren[i]);
										idx++;
									}
								}

							}

							break;

					}

					// Unlike the key line version, this removal only runs when the group reports
					// electronic keys.
					HandOutSelectKeyListParameter parameter = new HandOutSelectKeyListParameter(new List<object>());

					if (ServiceLocator.Current.GetService<IParameterManager>().ExistsParameter<HandOutSelectKeyListParameter>())
					{
						parameter = ServiceLocator.Current.GetService<IParameterManager>().GetParameter<HandOutSelectKeyListParameter>();
						ServiceLocator.Current.GetService<IParameterManager>().AddParameter(parameter);
					}

					// Electronic keys already selected are removed by ID and item type. Either an
					// adapter or a raw key may match.
					for (int i = 0; i < parameter.Keys.Count; i++)
					{
						if (parameter.Keys[i] is KeyListItemElectronicKeyAdapter)
						{
							KeyListItemElectronicKeyAdapter adapter = parameter.Keys[i] as KeyListItemElectronicKeyAdapter;

							KeyListItemAdapter entity = m_lcInternalHandOutNormal.ToList().Find(c => (c.ID.ID == adapter.ID.ID && c.ID.ItemType == KeyListItemType.ElectronicKey));
							bool bResult = m_lcInternalHandOutNormal.Remove(entity);
						}
						else if (parameter.Keys[i] is ElectronicKey)
						{
							ElectronicKey electronicKey = parameter.Keys[i] as ElectronicKey;

							KeyListItemAdapter entity = m_lcInternalHandOutNormal.ToList().Find(c => (c.ID.ID == electronicKey.ID && c.ID.ItemType == KeyListItemType.ElectronicKey));
							bool bResult = m_lcInternalHandOutNormal.Remove(entity);
						}
					}

				}
			}
			catch (Exception e)
			{
				LogManager.LogException(e);
				MessageDialogManager.ShowError(LanguageManager[GENERAL.KeyList.LOAD]);
				this.InternalOpenNode();
			}
		}

		/// <summary>
		/// Node collapse.
		/// </summary>
		/// <param name="keyLineAdapter"></param>
		public void CloseNode(KeyListItemKeyLineAdapter keyLineAdapter)
		{
			try
			{
				// Get the underlying KeyLine
				KeyLine keyLine = keyLineAdapter.UnderlyingKeyLine;

				// Find index of selected KeyLine by sequentially looking for a match with 'name'
				int idx = InternalGetIndexOfItem(keyLineAdapter);

				// Find boundary of KeyLine child elements by starting with current index, and looking
				// forward until we find a Key of type KeyItemKeyLine

				// n.b. We could terminate by finding a KeyItem with a null KeyLine reference, but that gets complicated when inferring insertion points

				int relativeIdx = idx + 1;
				// Counts every row after the key line up to the next key line or the end. That
				// covers mechanical keys, key groups and the electronic keys of expanded groups.
				// For example, a line at 2 with the next line at 7 gives 4 children.
				int elements = 0;
				int qty = m_lcInternalHandOutNormal.Count;
				while (relativeIdx < qty)
				{
					if (m_lcInternalHandOutNormal[relativeIdx].ID.ItemType == KeyListItemType.KeyLine)
						break;
					++elements;
					relativeIdx++;
				}

				switch (m_eInternalDataMode)
				{

					case KeyListDataMode.Normal:

						// Do nothing

						break;

					case KeyListDataMode.HandOutNormal:

						// Remove the children
						RemoveEntitiesAt(idx + 1, elements);

						break;

					case KeyListDataMode.HandOutFiltered:

						// Remove the children
						for (int i = 0; i < elements; i++)
						{
							// This always removes at the same index, because each removal shifts
							// the next child up into it.
							m_lcInternalHandOutNormal.RemoveAt(idx + 1);
						}

						break;

				}
			}
			catch (Exception e)
			{
				LogManager.LogException(e);
				MessageDialogManager.ShowError(LanguageManager[GENERAL.KeyList.LOAD]);
				this.InternalOpenNode();
			}
		}

		/// <summary>
		/// Node collapse.
		/// </summary>
		/// <param name="keyGroupAdapter"></param>
		public void CloseNode(KeyListItemKeyGroupAdapter keyGroupAdapter)
		{
			try
			{
				// Get the underlying KeyGroup
				KeyGroup keyGroup = keyGroupAdapter.UnderlyingKeyGroup;

				// Find index of selected KeyLine by sequentially looking for a match with 'name'
				int idx = InternalGetIndexOfItem(keyGroupAdapter);

				// Find boundary of KeyGroup child elements by starting with current index, and looking
				// forward until we find a Key not of type KeyItemElectronicKey.

				// n.b. We could terminate by finding a KeyItem with a null KeyGroup reference, but that gets complicated when inferring insertion points

				int relativeIdx = idx + 1;
				int elements = 0;
				int qty = m_lcInternalHandOutNormal.Count;
				while (relativeIdx < qty)
				{
					// Group children are the run of electronic key rows right after it. The first
					// row of any other type ends the run.
					if (m_lcInternalHandOutNormal[relativeIdx].ID.ItemType != KeyListItemType.ElectronicKey)
						break;
					++elements;
					++relativeIdx;
				}

				switch (m_eInternalDataMode)
				{

					case KeyListDataMode.Normal:

						// Do nothing

						break;

					case KeyListDataMode.HandOutNormal:

						// Remove the children
						RemoveEntitiesAt(idx + 1, elements);

						break;

					case KeyListDataMode.HandOutFiltered:

						// Remove the children
						for (int i = 0; i < elements; i++)
						{
							m_lcInternalHandOutNormal.RemoveAt(idx + 1);
						}

						break;

				}

			}
			catch (Exception e)
			{
				LogManager.LogException(e);
				MessageDialogManager.ShowError(LanguageManager[GENERAL.KeyList.LOAD]);
				this.InternalOpenNode();
			}
		}

		/// <summary>
		/// Called from remote class when selected Key changes, so we need to reload the KeyLists.
		/// </summary>
		public void KeySelected()
		{
			// Clearing the list and resetting DataLoaded makes the next GetKeyListBySystem call
			// reload, even without force.
			ClearEntities();
			DataLoaded = false;
		}

		#endregion Public methods

		#region Private methods

		void InternalGetKeyListBySystem(int idSystem, bool force = false)
		{
			// The data is loaded only once unless force is set. Expanded rows then stay as they
			// are.
			if (DataLoaded && !force)
				return;

			try
			{
				LoadingData = true;

				ObservableCollection<KeyLine> lcKeyLines = KeyLinesService.GetKeyLinesBySystem(idSystem);

				int iKeyLinesCount = lcKeyLines.Count;
				// Clearing happens only after the fetch succeeds, so a failing fetch leaves the
				// old list in place.
				ClearEntities();

				// Generate KeyItemKeyLines from the KeyLines returned from the service
				for (int i = 0; i < iKeyLinesCount; i++)
				{
					KeyListItemKeyLineAdapter cKeyListItemKeyLine = new KeyListItemKeyLineAdapter(lcKeyLines[i]);

					// Key lines with nothing in stock to hand out are left out entirely.
					if (InternalKeyLineHasInStockKey(lcKeyLines[i]))
					{
						AddEntity(cKeyListItemKeyLine);
					}
				}

				// This is not set when the fetch throws. The next call then tries again, while
				// LoadingData is still reset.
				DataLoaded = true;
			}
			finally
			{
				LoadingData = false;
			}
		}

		private void InternalGetMechanicalKeysBySystem(int idSystem)
		{
			// Once the service holds data, this does nothing. The call below only fills the
			// service, and its result is not used.
			if (MechanicalKeysService.DataLoaded)
			{
				return;
			}

			try
			{
				LoadingData = true;

				ObservableCollection<MechanicalKey> ollMechanicalKeys = MechanicalKeysService.GetMechanicalKeysBySystem(idSystem);

			}
			finally
			{
				LoadingData = false;
			}
		}

		void InternalGetKeyGroupsBySystem(int idSystem)
		{
			if (KeyGroupsService.DataLoaded)
			{
				return;
			}

			try
			{
				LoadingData = true;

				ObservableCollection<KeyGroup> lcKeyGroups = KeyGroupsService.GetKeyGroupsBySystem(idSystem);
			}
			finally
			{
				LoadingData = false;
			}
		}

		void InternalGetElectronicKeysBySystem(int idSystem)
		{
			if (ElectronicKeysService.DataLoaded)
			{
				return;
			}

			try
			{
				LoadingData = true;

				ObservableCollection<ElectronicKey> lcElectronicKeys = ElectronicKeysService.GetElectronicKeysBySystem(idSystem);
			}
			finally
			{
				LoadingData = false;
			}
		}

		int InternalGetIndexOfItem(KeyListItemKeyLineAdapter keyLineAdapter)
		{
			// In HandOutNormal the rows live in Entities. In every other mode they live in the
			// list given to SetDataMode. IndexOf compares the adapter instances and returns -1
			// when the row is absent.
			switch (m_eInternalDataMode)
			{

				case KeyListDataMode.HandOutNormal:

					// Find index of selected KeyLine by sequentially looking for a match with 'name'
					return Entities.IndexOf(keyLineAdapter);

			}

			// Find index of selected KeyLine by sequentially looking for a match with 'name'
			return m_lcInternalHandOutNormal.IndexOf(keyLineAdapter);
		}

		int InternalGetIndexOfItem(KeyListItemKeyGroupAdapter keyGroupAdapter)
		{
			switch (m_eInternalDataMode)
			{

				case KeyListDataMode.HandOutNormal:

					// Find index of selected KeyLine by sequentially looking for a match with 'name'
					return Entities.IndexOf(keyGroupAdapter);

			}

			// Find index of selected KeyLine by sequentially looking for a match with 'name'
			return m_lcInternalHandOutNormal.IndexOf(keyGroupAdapter);
		}

		#region Open and Close

		void InternalOpenNode()
		{
			try
			{
				LoadingData = true;

				switch (m_eInternalDataMode)
				{

					case KeyListDataMode.Normal:

						// Do nothing

						break;

					case KeyListDataMode.HandOutNormal:

						// An empty list has no row to take the system ID from. The finally block
						// still resets LoadingData.
						if (Entities.Count == 0)
							return;

						// The first row must be a key line adapter, because the system ID is read
						// from it.
						int idSystem = (Entities[0] as KeyListItemKeyLineAdapter).UnderlyingKeyLine.IDSystem;

						ObservableCollection<KeyLine> lcKeyLines = KeyLinesService.GetKeyLinesBySystem(idSystem);

						int iKeyLinesCount = lcKeyLines.Count;
						ClearEntities();

						// Generate KeyItemKeyLines from the KeyLines returned from the service
						for (int i = 0; i < iKeyLinesCount; i++)
						{
							KeyListItemKeyLineAdapter cKeyListItemKeyLine = new KeyListItemKeyLineAdapter(lcKeyLines[i]);
							// Every key line the service returns gets a row here, without the
							// in-stock check used at first load.
							AddEntity(cKeyListItemKeyLine);
						}

						break;

					case KeyListDataMode.HandOutFiltered:

						// An empty list leaves nothing to restore. The finally block still runs.
						if (m_lcInternalHandOutNormal.Count == 0)
							return;

						m_lcInternalHandOutNormal.Clear();

						for (int i = 0; i < m_lcInternalHandOutNormalNoChildren.Count; i++)
						{
							// Only key line rows come back from the snapshot, so every node ends
							// up collapsed.
							if (m_lcInternalHandOutNormalNoChildren[i].ID.ItemType == KeyListItemType.KeyLine)
							{
								m_lcInternalHandOutNormal.Add(m_lcInternalHandOutNormalNoChildren[i]);
							}
						}

						break;
				}
			}
			finally
			{
				LoadingData = false;
			}
		}

		#endregion Open and Close

		#region Helpers

		bool InternalKeyLineHasInStockKey(KeyLine keyLine)
		{
			// Loop until we find a mechanical key in stock, or a key group
			// which has an electronic key in stock
			bool bResult = false;

			// Mechanical keys are checked first. Key groups are fetched only when no mechanical
			// key is in stock.
			if (keyLine.MechanicalKeyQty > 0)
			{
				ObservableCollection<MechanicalKey> lcMechanicalKeys = MechanicalKeysService.GetMechanicalKeysByKeyLine(keyLine);
				foreach (MechanicalKey returnKeyItemMechanicalKey in lcMechanicalKeys)
				{
					if (returnKeyItemMechanicalKey.Status == KeyStatus.InStock)
					{
						bResult = true;
						break;
					}
				}
			}

			if (!bResult)
			{
				if (keyLine.KeyGroupQty > 0)
				{
					ObservableCollection<KeyGroup> lcKeyGroups = KeyGroupsService.GetKeyGroupsByKeyLine(keyLine);
					foreach (KeyGroup keyGroup in lcKeyGroups)
					{
						if (keyGroup.ElectronicKeyQty > 0)
						{
							// The same test that decides whether a group row is shown is used
							// here. A key line appears exactly when it has something that can be
							// expanded and handed out.
							bResult = InternalKeyGroupHasInStockTraditionalKey(keyGroup);
							if (bResult)
								break;
						}
					}
				}
			}

			return bResult;
		}

		bool InternalKeyGroupHasInStockTraditionalKey(KeyGroup keyGroup)
		{
			// Key group is not selectable, but we need semantics to permit its expansion 
			// If the key group has at least 1 functional electronic key in stock, return true

			bool bResult = false;

			// When the group reports no electronic keys, the service is not queried at all.
			if (keyGroup.ElectronicKeyQty > 0)
			{
				ObservableCollection<ElectronicKey> lcElectronicKeys = ElectronicKeysService.GetElectronicKeysByKeyGroup(keyGroup);
				foreach (ElectronicKey electronicKey in lcElectronicKeys)
				{
					if (electronicKey.Status == KeyStatus.InStock)
					{
						if (electronicKey.ProgrammedMode == CLIQAPIProgrammingMode.Functional)
						{
							bResult = true;
							break;
						}
					}
				}
			}

			return bResult;
		}

		#endregion Helpers

		#endregion Private methods
	}
}
