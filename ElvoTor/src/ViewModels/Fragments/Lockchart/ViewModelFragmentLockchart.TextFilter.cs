/*
 * Turns the lockchart filter choices (shown states, structure, and whether they apply to keys,
 * cylinders or both) into the stored user configuration, then rebuilds the key and cylinder lists
 * that feed the chart's horizontal and vertical axes. UpdateTextFilter rewrites
 * LockchartShowStates and LockchartShowStructure and saves them for the current system and user.
 * It then starts UpdateKeyCylinderFilter, swaps the view data sources off and back on through the
 * UI dispatcher, and reapplies filter data and selection. UpdateCylinderKeyFilter reads the saved
 * structure mode back and, unless the key half is electronic or the key list is already filtered,
 * collapses key lines and rebinds them. The two rebuild methods share the _refreshFilterCylinder
 * flag so that overlapping calls return early, and LockchartController.Flipped decides which axis
 * holds keys and which holds cylinders. All three methods are async void with fixed awaited
 * delays, so callers cannot wait for them to finish.
 */
using ElvoTor.Context;
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Lists;
using ElvoTor.Types.Lockchart;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;
using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace ElvoTor.ViewModels.Fragments.Lockchart
{
    public partial class ViewModelFragmentLockchart : ViewModelSearchableLockchart<KeyListItemAdapter, CylinderListItemAdapter>
    {
        #region Methods

        /// <summary>
        /// Being async void, this returns to the caller at the first awaited delay. The state and
        /// structure rewrite, the save and the start of UpdateKeyCylinderFilter happen before that
        /// point; the data-source swap, SetFilterData and reselection run afterwards, about 450 ms
        /// of fixed delays later in total.
        /// </summary>
        public override async void UpdateTextFilter()
        {
            // Detect filter changes for states
            //  - Show on ActiveElements only
            //  - ALL is already set
            if(UserConfigurationService.UserConfiguration.Lists.LockchartShowStates != (int)LockchartStates.ALL_ON &&
                SelectedFilterStates == SelectionKeyCylinderStates.ActiveElements)
            {
                // Target All sets the stored value straight to ALL_ON. Key or Cylinder adds only
                // that part's value to the stored integer. The inequality guard skips the addition
                // when the stored value already equals exactly that part, so choosing the same
                // target again does not add it a second time.
                if (SelectedFilterTarget == SelectionKeyCylinderType.All)
                {
                    // Add KL and CYL.
                    UserConfigurationService.UserConfiguration.Lists.LockchartShowStates = (int)LockchartStates.ALL_ON;
                }
                else
                {
                    // Add KL
                    if (SelectedFilterTarget == SelectionKeyCylinderType.Key &&
                        UserConfigurationService.UserConfiguration.Lists.LockchartShowStates != (int)LockchartStates.KL_ON)
                    {
                        UserConfigurationService.UserConfiguration.Lists.LockchartShowStates += (int)LockchartStates.KL_ON;
                    }
                    // Add CYL
                    if (SelectedFilterTarget == SelectionKeyCylinderType.Cylinder &&
                        UserConfigurationService.UserConfiguration.Lists.LockchartShowStates != (int)LockchartStates.CYL_ON)
                    {
                        UserConfigurationService.UserConfiguration.Lists.LockchartShowStates += (int)LockchartStates.CYL_ON;
                    }
                }
            }

            // Detect filter changes for states
            //  - Hide on AllElements
            //  - Nothing is set
            if (UserConfigurationService.UserConfiguration.Lists.LockchartShowStates != (int)LockchartStates.ALL_HIDDEN)
            {
                // This mirrors the show block, but it tests AllElements instead of ActiveElements,
                // so the two blocks do not both act on one call. All resets to ALL_HIDDEN, while
                // Key or Cylinder subtracts that part's value. The guard skips the subtraction
                // when the stored value is exactly the other part, meaning the part being removed
                // is not present; ALL_HIDDEN is already excluded by the outer test.
                if (SelectedFilterStates == SelectionKeyCylinderStates.AllElements)
                {
                    if (SelectedFilterTarget == SelectionKeyCylinderType.All)
                    {
                        // Remove KL and CYL.
                        UserConfigurationService.UserConfiguration.Lists.LockchartShowStates = (int)LockchartStates.ALL_HIDDEN;
                    }
                    else
                    {
                        // Remove KL
                        if (SelectedFilterTarget == SelectionKeyCylinderType.Key &&
                            UserConfigurationService.UserConfiguration.Lists.LockchartShowStates != (int)LockchartStates.CYL_ON)
                        {
                            UserConfigurationService.UserConfiguration.Lists.LockchartShowStates -= (int)LockchartStates.KL_ON;
                        }
                        // Remove CYL
                        if (SelectedFilterTarget == SelectionKeyCylinderType.Cylinder &&
                            UserConfigurationService.UserConfiguration.Lists.LockchartShowStates != (int)LockchartStates.KL_ON)
                        {
                            UserConfigurationService.UserConfiguration.Lists.LockchartShowStates -= (int)LockchartStates.CYL_ON;
                        }
                    }
                }
            }

            // Detect structure changes for the CLIQ structure
            if (SelectedFilterStructure == SelectionStructure.CLIQStructure)
            {
                // Each LockchartElementModes value pairs a key structure with a cylinder
                // structure, and the mappings below replace only the half named by the target
                // while keeping the other half. All overwrites both halves, whatever was stored.
                // Values whose targeted half is already the chosen structure match no case and are
                // left unchanged.
                if (SelectedFilterTarget == SelectionKeyCylinderType.All)
                {
                    UserConfigurationService.UserConfiguration.Lists.LockchartShowStructure = (int)LockchartElementModes.CLIQ_STRUCTURE_ON;
                }

                if (SelectedFilterTarget == SelectionKeyCylinderType.Key)
                {
                    // Example: with target Key, KEY_ELECTRONIC_CYLINDER_PHYSICAL_ON becomes
                    // KEY_CLIQ_CYLINDER_PHYSICAL_ON, keeping the physical cylinder half.
                    // PHYSICAL_ELEMENTS_ON maps to the same value because its cylinder half is
                    // also physical. Modes whose key half is already CLIQ fall through untouched.
                    switch (UserConfigurationService.UserConfiguration.Lists.LockchartShowStructure)
                    {
                        case (int)LockchartElementModes.KEY_PHYSICAL_CYLINDER_CLIQ_ON:
                        case (int)LockchartElementModes.KEY_ELECTRONIC_CYLINDER_CLIQ_ON:
                            UserConfigurationService.UserConfiguration.Lists.LockchartShowStructure = (int)LockchartElementModes.CLIQ_STRUCTURE_ON;
                            break;
                        case (int)LockchartElementModes.KEY_PHYSICAL_CYLINDER_ELECTRONIC_ON:
                        case (int)LockchartElementModes.ELECTRONIC_STRUCTURE_ON:
                            UserConfigurationService.UserConfiguration.Lists.LockchartShowStructure = (int)LockchartElementModes.KEY_CLIQ_CYLINDER_ELECTRONIC_ON;
                            break;
                        case (int)LockchartElementModes.KEY_ELECTRONIC_CYLINDER_PHYSICAL_ON:
                        case (int)LockchartElementModes.PHYSICAL_ELEMENTS_ON:
                            UserConfigurationService.UserConfiguration.Lists.LockchartShowStructure = (int)LockchartElementModes.KEY_CLIQ_CYLINDER_PHYSICAL_ON;
                            break;
                    }
                }

                if (SelectedFilterTarget == SelectionKeyCylinderType.Cylinder)
                {
                    // Target Cylinder keeps the key half. KEY_PHYSICAL_CYLINDER_ELECTRONIC_ON
                    // becomes KEY_PHYSICAL_CYLINDER_CLIQ_ON, while KEY_CLIQ_CYLINDER_PHYSICAL_ON
                    // collapses to CLIQ_STRUCTURE_ON because both halves are then CLIQ.
                    switch (UserConfigurationService.UserConfiguration.Lists.LockchartShowStructure)
                    {
                        case (int)LockchartElementModes.KEY_PHYSICAL_CYLINDER_ELECTRONIC_ON:
                        case (int)LockchartElementModes.PHYSICAL_ELEMENTS_ON:
                            UserConfigurationService.UserConfiguration.Lists.LockchartShowStructure = (int)LockchartElementModes.KEY_PHYSICAL_CYLINDER_CLIQ_ON;
                            break;
                        case (int)LockchartElementModes.KEY_CLIQ_CYLINDER_PHYSICAL_ON:
                        case (int)LockchartElementModes.KEY_CLIQ_CYLINDER_ELECTRONIC_ON:
                            UserConfigurationService.UserConfiguration.Lists.LockchartShowStructure = (int)LockchartElementModes.CLIQ_STRUCTURE_ON;
                            break;
                        case (int)LockchartElementModes.KEY_ELECTRONIC_CYLINDER_PHYSICAL_ON:
                        case (int)LockchartElementModes.ELECTRONIC_STRUCTURE_ON:
                            UserConfigurationService.UserConfiguration.Lists.LockchartShowStructure = (int)LockchartElementModes.KEY_ELECTRONIC_CYLINDER_CLIQ_ON;
                            break;
                    }
                }
            }

            // Detect structure changes for physical elements
            if (SelectedFilterStructure == SelectionStructure.PhysicalElements)
            {
                // Same replace-one-half scheme, with physical as the new structure; target All
                // stores PHYSICAL_ELEMENTS_ON directly.
                if (SelectedFilterTarget == SelectionKeyCylinderType.All)
                {
                    UserConfigurationService.UserConfiguration.Lists.LockchartShowStructure = (int)LockchartElementModes.PHYSICAL_ELEMENTS_ON;
                }

                if (SelectedFilterTarget == SelectionKeyCylinderType.Key)
                {
                    // Example: CLIQ_STRUCTURE_ON with target Key gives
                    // KEY_PHYSICAL_CYLINDER_CLIQ_ON. KEY_CLIQ_CYLINDER_PHYSICAL_ON gives
                    // PHYSICAL_ELEMENTS_ON, since both halves end up physical.
                    switch (UserConfigurationService.UserConfiguration.Lists.LockchartShowStructure)
                    {
                        case (int)LockchartElementModes.CLIQ_STRUCTURE_ON:
                        case (int)LockchartElementModes.KEY_ELECTRONIC_CYLINDER_CLIQ_ON:
                            UserConfigurationService.UserConfiguration.Lists.LockchartShowStructure = (int)LockchartElementModes.KEY_PHYSICAL_CYLINDER_CLIQ_ON;
                            break;
                        case (int)LockchartElementModes.KEY_CLIQ_CYLINDER_PHYSICAL_ON:
                        case (int)LockchartElementModes.KEY_ELECTRONIC_CYLINDER_PHYSICAL_ON:
                            UserConfigurationService.UserConfiguration.Lists.LockchartShowStructure = (int)LockchartElementModes.PHYSICAL_ELEMENTS_ON;
                            break;
                        case (int)LockchartElementModes.KEY_CLIQ_CYLINDER_ELECTRONIC_ON:
                        case (int)LockchartElementModes.ELECTRONIC_STRUCTURE_ON:
                            UserConfigurationService.UserConfiguration.Lists.LockchartShowStructure = (int)LockchartElementModes.KEY_PHYSICAL_CYLINDER_ELECTRONIC_ON;
                            break;
                    }
                }

                if (SelectedFilterTarget == SelectionKeyCylinderType.Cylinder)
                {
                    // Cylinder half becomes physical: KEY_ELECTRONIC_CYLINDER_CLIQ_ON turns into
                    // KEY_ELECTRONIC_CYLINDER_PHYSICAL_ON, and a mode with a physical key half
                    // collapses to PHYSICAL_ELEMENTS_ON.
                    switch (UserConfigurationService.UserConfiguration.Lists.LockchartShowStructure)
                    {
                        case (int)LockchartElementModes.CLIQ_STRUCTURE_ON:
                        case (int)LockchartElementModes.KEY_CLIQ_CYLINDER_ELECTRONIC_ON:
                            UserConfigurationService.UserConfiguration.Lists.LockchartShowStructure = (int)LockchartElementModes.KEY_CLIQ_CYLINDER_PHYSICAL_ON;
                            break;
                        case (int)LockchartElementModes.KEY_PHYSICAL_CYLINDER_CLIQ_ON:
                        case (int)LockchartElementModes.KEY_PHYSICAL_CYLINDER_ELECTRONIC_ON:
                            UserConfigurationService.UserConfiguration.Lists.LockchartShowStructure = (int)LockchartElementModes.PHYSICAL_ELEMENTS_ON;
                            break;
                        case (int)LockchartElementModes.KEY_ELECTRONIC_CYLINDER_CLIQ_ON:
                        case (int)LockchartElementModes.ELECTRONIC_STRUCTURE_ON:
                            UserConfigurationService.UserConfiguration.Lists.LockchartShowStructure = (int)LockchartElementModes.KEY_ELECTRONIC_CYLINDER_PHYSICAL_ON;
                            break;
                    }
                }
            }

            // Detect structure changes for electronic elements
            if (SelectedFilterStructure == SelectionStructure.ElectronicElements)
            {
                // Same scheme for electronic; target All stores ELECTRONIC_STRUCTURE_ON regardless
                // of the current value.
                if (SelectedFilterTarget == SelectionKeyCylinderType.All)
                {
                    UserConfigurationService.UserConfiguration.Lists.LockchartShowStructure = (int)LockchartElementModes.ELECTRONIC_STRUCTURE_ON;
                }

                if (SelectedFilterTarget == SelectionKeyCylinderType.Key)
                {
                    // Example: KEY_PHYSICAL_CYLINDER_CLIQ_ON with target Key gives
                    // KEY_ELECTRONIC_CYLINDER_CLIQ_ON. A mode with an electronic cylinder half
                    // becomes ELECTRONIC_STRUCTURE_ON. UpdateCylinderKeyFilter later skips its key
                    // rebuild for any of these electronic-key results.
                    switch (UserConfigurationService.UserConfiguration.Lists.LockchartShowStructure)
                    {
                        case (int)LockchartElementModes.CLIQ_STRUCTURE_ON:
                        case (int)LockchartElementModes.KEY_PHYSICAL_CYLINDER_CLIQ_ON:
                            UserConfigurationService.UserConfiguration.Lists.LockchartShowStructure = (int)LockchartElementModes.KEY_ELECTRONIC_CYLINDER_CLIQ_ON;
                            break;
                        case (int)LockchartElementModes.KEY_PHYSICAL_CYLINDER_ELECTRONIC_ON:
                        case (int)LockchartElementModes.KEY_CLIQ_CYLINDER_ELECTRONIC_ON:
                            UserConfigurationService.UserConfiguration.Lists.LockchartShowStructure = (int)LockchartElementModes.ELECTRONIC_STRUCTURE_ON;
                            break;
                        case (int)LockchartElementModes.KEY_CLIQ_CYLINDER_PHYSICAL_ON:
                        case (int)LockchartElementModes.PHYSICAL_ELEMENTS_ON:
                            UserConfigurationService.UserConfiguration.Lists.LockchartShowStructure = (int)LockchartElementModes.KEY_ELECTRONIC_CYLINDER_PHYSICAL_ON;
                            break;
                    }
                }

                if (SelectedFilterTarget == SelectionKeyCylinderType.Cylinder)
                {
                    // Cylinder half becomes electronic. KEY_CLIQ_CYLINDER_PHYSICAL_ON gives
                    // KEY_CLIQ_CYLINDER_ELECTRONIC_ON, and both electronic-key modes collapse to
                    // ELECTRONIC_STRUCTURE_ON.
                    switch (UserConfigurationService.UserConfiguration.Lists.LockchartShowStructure)
                    {
                        case (int)LockchartElementModes.CLIQ_STRUCTURE_ON:
                        case (int)LockchartElementModes.KEY_CLIQ_CYLINDER_PHYSICAL_ON:
                            UserConfigurationService.UserConfiguration.Lists.LockchartShowStructure = (int)LockchartElementModes.KEY_CLIQ_CYLINDER_ELECTRONIC_ON;
                            break;
                        case (int)LockchartElementModes.KEY_PHYSICAL_CYLINDER_CLIQ_ON:
                        case (int)LockchartElementModes.PHYSICAL_ELEMENTS_ON:
                            UserConfigurationService.UserConfiguration.Lists.LockchartShowStructure = (int)LockchartElementModes.KEY_PHYSICAL_CYLINDER_ELECTRONIC_ON;
                            break;
                        case (int)LockchartElementModes.KEY_ELECTRONIC_CYLINDER_CLIQ_ON:
                        case (int)LockchartElementModes.KEY_ELECTRONIC_CYLINDER_PHYSICAL_ON:
                            UserConfigurationService.UserConfiguration.Lists.LockchartShowStructure = (int)LockchartElementModes.ELECTRONIC_STRUCTURE_ON;
                            break;
                    }
                }
            }

            // Update user configuration
            UserConfigurationService.UpdateUserConfiguration(ProgramContext.Current.System.CurrentSystem.ID, ProgramContext.Current.Authentication.AuthenticatedUser.ID, UserConfigurationService.UserConfiguration);

            // Update filter list
            UpdateKeyCylinderFilter();

            // Lock the filter for key
            if (SelectedFilterTarget == SelectionKeyCylinderType.All || SelectedFilterTarget == SelectionKeyCylinderType.Key)
            {
                // Set only when keys are part of the target, and cleared further down under the
                // same target test. A Cylinder-only update therefore never changes this flag, and
                // it stays set across the data-source swap and SetFilterData.
                _ignoreRefresh = true;
            }

            // Lock the filter for cylinder
            if (SelectedFilterTarget == SelectionKeyCylinderType.All || SelectedFilterTarget == SelectionKeyCylinderType.Cylinder)
            {
                // Same pairing for cylinders: set here for All or Cylinder and released only after
                // SetFilterData below.
                _setFlipFilterLock = true;
            }

            // Static delay to allow the focus to work fine.
            await Task.Delay(150);

            // Update the data sources for views, remove then apply.
            await Application.Current.Dispatcher.Invoke(async () =>
            {
                // Clearing all three sources first means the reassignment below is a change from
                // null, even when the services hand back the same list objects. Only one cylinder
                // source is refilled afterwards, so the one for the other axis stays null.
                KeyListDataSource = null;
                CylinderListHorizontalDataSource = null;
                CylinderListVerticalDataSource = null;

                await Task.Delay(150);

                // The key source is always restored here; Flipped only decides where the cylinder
                // data goes.
                KeyListDataSource = KeyListLockchartService.KeyListData;

                // Flipped puts cylinders on the vertical axis, otherwise the horizontal one.
                // UpdateKeyCylinderFilter uses the same rule, and UpdateCylinderKeyFilter places
                // keys on the opposite axis.
                if (LockchartController.Flipped)
                {
                    CylinderListVerticalDataSource = CylinderListLockchartService.CylinderListData;
                }
                else
                {
                    CylinderListHorizontalDataSource = CylinderListLockchartService.CylinderListData;
                }
            });

            // Static delay to allow the focus to work fine.
            await Task.Delay(150);

            // Set the new filter data.
            SetFilterData();

            // Clear the filter.
            if (SelectedFilterTarget == SelectionKeyCylinderType.All || SelectedFilterTarget == SelectionKeyCylinderType.Key)
            {
                // Same target test as when the flag was set, so each flag is cleared only if this
                // call set it.
                _ignoreRefresh = false;
            }

            // Clear the filter.
            if (SelectedFilterTarget == SelectionKeyCylinderType.All || SelectedFilterTarget == SelectionKeyCylinderType.Cylinder)
            {
                _setFlipFilterLock = false;
            }

            // Clear the filter, if the search was active.
            if (SearchTextLabel.Length > 0)
            {
                // Clear the selection, to avoid grid selection handling invalid items.
                FilterControl.ClearSelection();

                // With a search term the rebuilt lists are run through the search filter again
                // instead of having their first rows selected, as the else branch does.
                FilterSearchSelectionOnly("SearchPerformed");
            }
            else
            {
                // Without a search, the first row of each non-empty tree becomes selected. Both
                // header collections are then re-announced so views pick up headers for the
                // rebuilt lists.
                if (_horizontalTreeBindingSource.Count > 0)
                {
                    SelectedHorizontalItem = _horizontalTreeBindingSource[0];
                }

                if (_verticalTreeBindingSource.Count > 0)
                {
                    SelectedVerticalItem = _verticalTreeBindingSource[0];
                }

                Changed("HeaderItemsCollectionHorizontal");
                Changed("HeaderItemsCollectionVertical");
            }
        }

        /// <summary>
        /// Rebuilds the binding source of whichever axis shows cylinders from CylinderListItems,
        /// after first collapsing every opened cylinder group. It does nothing when the cylinder
        /// service is in Filtered mode or while _refreshFilterCylinder is set. Because it is async
        /// void, a caller regains control at the first 20 ms delay with the groups already clicked
        /// but the rebuild still pending.
        /// </summary>
        private async void UpdateKeyCylinderFilter()
        {
            if (CylinderListLockchartService.CylinderListDataMode == CylinderListDataMode.Filtered)
            {
                return;
            }

            if (_refreshFilterCylinder)
            {
                return;
            }

            // While this flag is set, both this method and UpdateCylinderKeyFilter return at once,
            // so a call that arrives during the collapse does not start a second rebuild.
            _refreshFilterCylinder = true;

            // Close the already opened cylinder groups.
            for (var i = 0; i < CylinderListItems.Count; i++)
            {
                if (CylinderListItems[i].ID.ItemType == CylinderListItemType.CylinderGroup)
                {
                    if (CylinderListItems[i].NodeState == ListNodeState.Opened)
                    {
                        // Only rows that are cylinder groups and in the Opened state are clicked;
                        // other rows and groups in any other state are skipped.
                        CylinderListItems[i].ClickNodeCommand.Execute(true);
                    }
                }
            }

            // Static delay to allow the focus to work fine.
            await Task.Delay(20);

            // The flag is released before the rebuild, so only the collapse step is guarded.
            _refreshFilterCylinder = false;

            // Refresh the cylinder list.
            if (!LockchartController.Flipped)
            {
                // A new collection replaces the old one instead of being cleared, so it holds the
                // rows of CylinderListItems as they stand after the collapse. The notification
                // that follows makes views re-read the horizontal source.
                _horizontalTreeBindingSource = new ObservableCollection<object>();

                for (var i = 0; i < CylinderListItems.Count; i++)
                {
                    _horizontalTreeBindingSource.Add(CylinderListItems[i]);
                }

                Changed("CylinderListHorizontalDataSource");

                if (_horizontalTreeBindingSource.Count > 0)
                {
                    // An empty list leaves the previous selection in place; otherwise the first
                    // cylinder row is selected.
                    SelectedHorizontalItem = _horizontalTreeBindingSource[0];
                }
            }
            else
            {
                // When flipped, cylinders sit on the vertical axis, so the vertical source is
                // rebuilt and its first row selected the same way.
                _verticalTreeBindingSource = new ObservableCollection<object>();

                for (var i = 0; i < CylinderListItems.Count; i++)
                {
                    _verticalTreeBindingSource.Add(CylinderListItems[i]);
                }

                Changed("CylinderListVerticalDataSource");

                if (_verticalTreeBindingSource.Count > 0)
                {
                    SelectedVerticalItem = _verticalTreeBindingSource[0];
                }
            }

            // Static delay to allow the focus to work fine.
            await Task.Delay(20);
        }

        /// <summary>
        /// Key-side counterpart to UpdateKeyCylinderFilter. It derives the key structure from the
        /// saved LockchartShowStructure and, when it applies, refreshes the cylinder axis first,
        /// collapses opened key lines, rebinds the key axis and reapplies filter data. It returns
        /// immediately while _refreshFilterCylinder is set.
        /// </summary>
        public async void UpdateCylinderKeyFilter()
        {
            if (_refreshFilterCylinder)
            {
                return;
            }

            // Only the key half of the mode decides the result. The three CLIQ-key modes, and any
            // value not listed below, keep this CLIQ default. Example:
            // KEY_CLIQ_CYLINDER_PHYSICAL_ON stays CLIQStructure, while
            // KEY_PHYSICAL_CYLINDER_CLIQ_ON becomes PhysicalElements.
            var structureFilter = SelectionStructure.CLIQStructure;

            var structureValue = ServiceLocator.Current.GetService<IUserConfigurationService>().UserConfiguration.Lists.LockchartShowStructure;
            if (structureValue == (int)LockchartElementModes.KEY_PHYSICAL_CYLINDER_CLIQ_ON ||
            structureValue == (int)LockchartElementModes.KEY_PHYSICAL_CYLINDER_ELECTRONIC_ON ||
            structureValue == (int)LockchartElementModes.PHYSICAL_ELEMENTS_ON)
            {
                structureFilter = SelectionStructure.PhysicalElements;
            }

            if (structureValue == (int)LockchartElementModes.KEY_ELECTRONIC_CYLINDER_CLIQ_ON ||
            structureValue == (int)LockchartElementModes.KEY_ELECTRONIC_CYLINDER_PHYSICAL_ON ||
            structureValue == (int)LockchartElementModes.ELECTRONIC_STRUCTURE_ON)
            {
                structureFilter = SelectionStructure.ElectronicElements;
            }

            // Only update the key list filter, if current mode is not electronic elements.
            if (KeyListLockchartService.KeyListDataMode != KeyListDataMode.Filtered && structureFilter != SelectionStructure.ElectronicElements)
            {
                // Not awaited. It runs up to its first 20 ms delay with _refreshFilterCylinder set
                // and then returns here. If it exits early because the cylinder list is Filtered
                // or the flag was already set, no cylinder rebuild happens.
                UpdateKeyCylinderFilter();

                await Task.Delay(20);

                // Set after the wait, so it guards the key-line collapse and the rebind. It is
                // released only at the very end, after SetFilterData.
                _refreshFilterCylinder = true;

                // Close the already opened key lines.
                for (var i = 0; i < KeyListItems.Count; i++)
                {
                    if (KeyListItems[i].ID.ItemType == KeyListItemType.KeyLine)
                    {
                        // Rows typed KeyLine are read through the KeyListItemKeyLineAdapter cast
                        // to reach NodeState and ClickNodeCommand; only opened key lines are
                        // clicked.
                        if (((KeyListItemKeyLineAdapter)KeyListItems[i]).NodeState == ListNodeState.Opened)
                        {
                            ((KeyListItemKeyLineAdapter)KeyListItems[i]).ClickNodeCommand.Execute(true);
                        }
                    }
                }

                await Task.Delay(20);

                // Update
                if (LockchartController.Flipped)
                {
                    // Flipped places keys on the horizontal axis, the reverse of the cylinder
                    // placement. The rebuilt collection is a snapshot of KeyListItems taken after
                    // the collapse and delay.
                    _horizontalTreeBindingSource = new ObservableCollection<object>();

                    for (var i = 0; i < KeyListItems.Count; i++)
                    {
                        _horizontalTreeBindingSource.Add(KeyListItems[i]);
                    }

                    Changed("CylinderListHorizontalDataSource");
                    if (_horizontalTreeBindingSource.Count > 0)
                    {
                        // The first key row is assigned to SelectedFilterItemStructure here, and
                        // to SelectedFilterItemState in the unflipped branch, rather than to
                        // SelectedHorizontalItem or SelectedVerticalItem.
                        SelectedFilterItemStructure = _horizontalTreeBindingSource[0];
                    }
                    // The header collection for this axis is re-announced after the key rows are
                    // bound.
                    Changed("HeaderItemsCollectionHorizontal");
                }
                else
                {
                    // Unflipped: keys go on the vertical axis, rebuilt from KeyListItems the same
                    // way.
                    _verticalTreeBindingSource = new ObservableCollection<object>();

                    for (var i = 0; i < KeyListItems.Count; i++)
                    {
                        _verticalTreeBindingSource.Add(KeyListItems[i]);
                    }

                    Changed("CylinderListVerticalDataSource");
                    if (_verticalTreeBindingSource.Count > 0)
                    {
                        SelectedFilterItemState = _verticalTreeBindingSource[0];
                    }
                    Changed("HeaderItemsCollectionVertical");
                }

                // Static delay to allow the focus to work fine.
                await Task.Delay(20);

                // Runs after the key axis is rebound, as in UpdateTextFilter; only then is the
                // shared flag cleared so later calls can proceed.
                SetFilterData();

                _refreshFilterCylinder = false;
            }
        }

        #endregion Methods
    }
}
