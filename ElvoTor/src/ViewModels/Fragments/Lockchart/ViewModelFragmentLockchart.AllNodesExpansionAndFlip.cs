/*
 * Expands the key list's line and group nodes while reporting progress, then rebuilds the visible
 * key list from the source adapters. It also rebuilds the list from a back-fill set filtered by
 * member. OpenAllNodes opens closed nodes through their click command and stores the new state
 * through KeyListLockchartService. It then copies SourceKeyListElementAdapters into the normal or
 * flipped collection, refreshes SearchContext1, resets the selection and calls FinishOpeningNodes.
 * ShowFlippedData builds an ordered item list from FilterMembersMode, FilteredMemberID and
 * ShowDirectDescendantsOnly, and publishes it only when no sort or search is running. The shared
 * flags IsSorting, IsSearching and SkipNextFiltering steer which path a call takes.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.DataModel.Lists.KeyList;
using Telerik.Reporting;
using ElvoTor.Types.Keys;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;
using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Telerik.Reporting.Processing;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Controls.Navigation;
using Telerik.Windows.Data;
namespace ElvoTor.ViewModels.Fragments.Lockchart
{
    public partial class ViewModelFragmentLockchart : ElvoTor.ViewModels.Bases.ViewModelSearchableLockchart<ElvoTor.DataModel.Lists.KeyList.KeyListItemAdapter, ElvoTor.DataModel.Lists.CylinderList.CylinderListItemAdapter>
    {

        /// <summary>
        /// Being async void, callers cannot await it; everything after the first await runs later,
        /// and the final FinishOpeningNodes call marks the end of the work.
        /// </summary>
        async void OpenAllNodes()
        {
            // The total counts every source row plus every key group of the system, so it can
            // exceed the number of nodes actually opened; it reads element 0, so an empty
            // source list gives a total of zero.
            int TotalNodesCount = SourceKeyListElementAdapters.Count == 0 ? 0 : SourceKeyListElementAdapters.Count + KeyGroupsService.GetKeyGroupsBySystem(SourceKeyListElementAdapters[0].IDSystem).Count;
            // Counts every key line and key group visited, whether or not it was already open, so
            // the progress text tracks visited nodes rather than nodes actually toggled.
            int OpenedNodesCount = 0;

            // The progress service is resolved from the service locator on each call, not cached
            // in a field.
            IProgressViewActions ProgressViewActions = ServiceLocator.Current.GetService<IProgressViewActions>();


            // The progress bar runs from 0 to TotalNodesCount for the OpenNodes task id, which
            // must match the id used for the text updates and for closing.
            ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.OpenNodes, 0, TotalNodesCount);

            // BaseProgressText is used as a format string with three arguments: a LanguageManager
            // text, the running count and the total.
            string BaseProgressText = GI[41815];

            // Items of any type other than KeyLine or KeyGroup, such as individual keys, fall
            // through both checks and are left untouched.
            for (int i = 0; i < SourceKeyListElementAdapters.Count; i++)
            {
                if (SourceKeyListElementAdapters[i].ID.ItemType == KeyListItemType.KeyLine)
                {
                    OpenedNodesCount += 1;
                    // For example, the third key line or group visited with a total of 10 formats
                    // the text with 3 and 10.
                    ProgressViewActions.SetProgressViewText(ViewProgressTaskIDs.OpenNodes, string.Format(BaseProgressText, LanguageManager[41764], OpenedNodesCount, TotalNodesCount), "");

                    // Only closed nodes are clicked, so an already opened node is not sent through
                    // its click command again.
                    if (((KeyListItemKeyLineAdapter)SourceKeyListElementAdapters[i]).NodeState == ElvoTor.Types.Lists.ListNodeState.Closed)
                    {
                        ((KeyListItemKeyLineAdapter)SourceKeyListElementAdapters[i]).ClickNodeCommand.Execute(true);
                        ((KeyListItemKeyLineAdapter)SourceKeyListElementAdapters[i]).NodeState = ElvoTor.Types.Lists.ListNodeState.Opened;
                        // NodeState is set to Opened before UpdateEntity, so the service receives
                        // the adapter in its opened state.
                        KeyListLockchartService.UpdateEntity(((KeyListItemKeyLineAdapter)SourceKeyListElementAdapters[i]), KeyListItemType.KeyLine);
                    }
                }

                // This is a separate if rather than an else, but an item has a single ItemType, so
                // at most one of the two branches runs for each item.
                if (SourceKeyListElementAdapters[i].ID.ItemType == KeyListItemType.KeyGroup)
                {
                    OpenedNodesCount += 1;
                    ProgressViewActions.SetProgressViewText(ViewProgressTaskIDs.OpenNodes, string.Format(BaseProgressText, LanguageManager[41764], OpenedNodesCount, TotalNodesCount), "");


                    // Same sequence as for key lines: click, mark Opened, then store through the
                    // service.
                    if (((KeyListItemKeyGroupAdapter)SourceKeyListElementAdapters[i]).NodeState == ElvoTor.Types.Lists.ListNodeState.Closed)
                    {
                        ((KeyListItemKeyGroupAdapter)SourceKeyListElementAdapters[i]).ClickNodeCommand.Execute(true);
                        ((KeyListItemKeyGroupAdapter)SourceKeyListElementAdapters[i]).NodeState = ElvoTor.Types.Lists.ListNodeState.Opened;
                        KeyListLockchartService.UpdateEntity(((KeyListItemKeyGroupAdapter)SourceKeyListElementAdapters[i]), KeyListItemType.KeyGroup);
                        ((KeyListItemKeyGroupAdapter)SourceKeyListElementAdapters[i]).NodeState = ElvoTor.Types.Lists.ListNodeState.Opened;
                    }

                }
            }

            // The progress view is closed before the list is rebuilt, so the rebuild below is not
            // covered by the progress display.
            ProgressViewActions.CloseViewProgress(ViewProgressTaskIDs.OpenNodes);

            // The short delay yields, letting pending UI work such as closing the progress view
            // run before the collections are replaced.
            await Task.Delay(20);

            // Only the collection that matches the current orientation is rebuilt; the other keeps
            // its previous contents.
            if (LockchartController.Flipped)
            {
                // A new collection instance is created and filled before Changed is raised, so
                // bindings switch once to the complete list instead of following each Add.
                FlippedKeyListElementAdapters = new ObservableCollection<object>();

                for (int i = 0; i < SourceKeyListElementAdapters.Count; i++)
                {
                    FlippedKeyListElementAdapters.Add(SourceKeyListElementAdapters[i]);
                }

                Changed(nameof(FlippedKeyListElementAdapters));
            }
            else
            {
                // Same rebuild for the normal orientation, copying the source order one to one.
                KeyListElementAdapters = new ObservableCollection<object>();

                for (int i = 0; i < SourceKeyListElementAdapters.Count; i++)
                {
                    KeyListElementAdapters.Add(SourceKeyListElementAdapters[i]);
                }

                Changed(nameof(KeyListElementAdapters));
            }

            // The search context is given the full source list, so later searches also cover the
            // rows that were just expanded.
            SearchContext1.SetSourceData(SourceKeyListElementAdapters);

            // Another yield, so the new collection is bound before a row from it is selected.
            await Task.Delay(20);

            if (LockchartController.Flipped)
            {
                // Selection is reset to the first row, or cleared when the rebuilt list is empty.
                FlippedSelectedKeyListElementAdapter = FlippedKeyListElementAdapters.Count > 0 ? FlippedKeyListElementAdapters[0] : null;
                Changed("FlippedSelectedKeyListElementAdapter");
            }
            else
            {
                // Selection returns to the first row, or is cleared when the list is empty.
                SelectedKeyListElementAdapter = KeyListElementAdapters.Count > 0 ? KeyListElementAdapters[0] : null;
                Changed("SelectedKeyListElementAdapter");
            }

            // The last yield lets the selection change settle before FinishOpeningNodes runs.
            await Task.Delay(20);

            FinishOpeningNodes();
        }
        /// <summary>
        /// Builds a list from BackFillKeyListElementAdapters, adding related parent rows through
        /// AddFilteredMemberIDToRelatedAdapters. It then shows the list, or leaves display to
        /// DoWhenSearching when a search is running.
        /// </summary>
        async void ShowFlippedData(ObservableCollection<KeyListItemAdapter> BackFillKeyListElementAdapters)
        {
            // SkipNextFiltering is a one-shot flag: the call that sees it clears it and returns
            // without touching any list or export state.
            if (SkipNextFiltering)
            {
                SkipNextFiltering = false;
                return;
            }

            // Items are appended in input order; related key line and key group rows are offered
            // to AddFilteredMemberIDToRelatedAdapters before their child, so a parent it adds
            // comes ahead of that child.
            ObservableCollection<KeyListItemAdapter> ItemsToAdd = new ObservableCollection<KeyListItemAdapter>();

            // Export state is reset on every filtering pass, including passes made while sorting
            // or searching.
            TreeListNodes.Clear();

            ExportReportTreeListNode = 0;

            // The export lookup is rebuilt from LoadedKeyListElementAdapters, keyed by item type
            // and ID; the first adapter for a key wins, and a null loaded list leaves the lookup
            // empty.
            OveralExportReportTreeListNode.Clear();

            if (LoadedKeyListElementAdapters != null)
            {
                for (int i = 0; i < LoadedKeyListElementAdapters.Count; i++)
                {
                    (KeyListItemType, int) CurrentKeyListID = (LoadedKeyListElementAdapters[i].ID.ItemType, LoadedKeyListElementAdapters[i].ID.ID);

                    if (OveralExportReportTreeListNode.ContainsKey(CurrentKeyListID) == false)
                    {
                        OveralExportReportTreeListNode.Add(CurrentKeyListID, LoadedKeyListElementAdapters[i]);
                    }
                }
            }

            // Types other than KeyLine, MechanicalKey, KeyGroup and ElectronicKey are not handled
            // here and never reach ItemsToAdd.
            for (int i = 0; i < BackFillKeyListElementAdapters.Count; i++)
            {
                if (BackFillKeyListElementAdapters[i].ID.ItemType == KeyListItemType.KeyLine)
                {
                    // Outside a search the key line's NodeState is reset to None; during a search
                    // the current state is kept.
                    if (IsSearching == false)
                    {
                        BackFillKeyListElementAdapters[i].NodeState = ElvoTor.Types.Lists.ListNodeState.None;
                    }

                    // Key lines are added whatever the filter mode.
                    ItemsToAdd.Add(BackFillKeyListElementAdapters[i]);
                }

                if (BackFillKeyListElementAdapters[i].ID.ItemType == KeyListItemType.MechanicalKey)
                {
                    KeyListItemMechanicalKeyAdapter CurrentMechanicalKeyAdapter = (KeyListItemMechanicalKeyAdapter)BackFillKeyListElementAdapters[i];


                    // The key's own key line is offered as a related row before the key itself is
                    // considered.
                    AddFilteredMemberIDToRelatedAdapters(KeyListItemType.KeyLine, CurrentMechanicalKeyAdapter.UnderlyingMechanicalKey.IDKeyLine, ItemsToAdd);

                    // Mechanical keys are dropped only when the mode is KeyLine, the key belongs
                    // to FilteredMemberID and ShowDirectDescendantsOnly is false; every other case
                    // adds them.
                    if (FilterMembersMode is KeyListItemType.None)
                    {
                        ItemsToAdd.Add(BackFillKeyListElementAdapters[i]);
                    }
                    else
                    {
                        if (CurrentMechanicalKeyAdapter.UnderlyingMechanicalKey.IDKeyLine == FilteredMemberID && FilterMembersMode is KeyListItemType.KeyLine)
                        {
                            if (ShowDirectDescendantsOnly == false)
                            {
                                ItemsToAdd.Add(BackFillKeyListElementAdapters[i]);
                            }
                        }
                        else
                        {
                            ItemsToAdd.Add(BackFillKeyListElementAdapters[i]);
                        }
                    }
                }

                if (BackFillKeyListElementAdapters[i].ID.ItemType == KeyListItemType.KeyGroup)
                {
                    KeyListItemKeyGroupAdapter CurrentKeyGroupAdapter = (KeyListItemKeyGroupAdapter)BackFillKeyListElementAdapters[i];

                    // The group's key line is offered first, as for mechanical keys.
                    AddFilteredMemberIDToRelatedAdapters(KeyListItemType.KeyLine, CurrentKeyGroupAdapter.UnderlyingKeyGroup.IDKeyLine, ItemsToAdd);

                    // As with key lines, the group's NodeState is cleared only when no search is
                    // running.
                    if (IsSearching == false)
                    {
                        BackFillKeyListElementAdapters[i].NodeState = ElvoTor.Types.Lists.ListNodeState.None;
                    }

                    // With mode None the group is added; with mode KeyGroup and a matching ID it
                    // is added only when ShowDirectDescendantsOnly is true; any other case adds
                    // it.
                    if (FilterMembersMode is KeyListItemType.None)
                    {
                        ItemsToAdd.Add(BackFillKeyListElementAdapters[i]);
                    }
                    else
                    {
                        if (FilterMembersMode is KeyListItemType.KeyGroup && FilteredMemberID == BackFillKeyListElementAdapters[i].ID.ID)
                        {
                            if (FilterMembersMode is KeyListItemType.KeyLine && ShowDirectDescendantsOnly is true)
                            {
                                ItemsToAdd.Add(BackFillKeyListElementAdapters[i]);
                            }

                            if (FilterMembersMode is KeyListItemType.KeyGroup && ShowDirectDescendantsOnly is true)
                            {
                                ItemsToAdd.Add(BackFillKeyListElementAdapters[i]);
                            }
                        }
                        else
                        {
                            ItemsToAdd.Add(BackFillKeyListElementAdapters[i]);
                        }
                    }
                }

                if (BackFillKeyListElementAdapters[i].ID.ItemType == KeyListItemType.ElectronicKey)
                {
                    KeyListItemElectronicKeyAdapter CurrentElectronicKeyAdapter = (KeyListItemElectronicKeyAdapter)BackFillKeyListElementAdapters[i];

                    // Each electronic key offers its key line first; every branch that adds the
                    // key also offers its key group just before it.
                    AddFilteredMemberIDToRelatedAdapters(KeyListItemType.KeyLine, CurrentElectronicKeyAdapter.UnderlyingElectronicKey.IDKeyLine, ItemsToAdd);

                    if (FilterMembersMode is KeyListItemType.None)
                    {

                        AddFilteredMemberIDToRelatedAdapters(KeyListItemType.KeyGroup, CurrentElectronicKeyAdapter.UnderlyingElectronicKey.IDKeyGroup, ItemsToAdd);

                        ItemsToAdd.Add(BackFillKeyListElementAdapters[i]);
                    }
                    else
                    {
                        if (FilterMembersMode is KeyListItemType.KeyLine)
                        {
                            if (FilteredMemberID == CurrentElectronicKeyAdapter.UnderlyingElectronicKey.IDKeyLine)
                            {
                                if (ShowDirectDescendantsOnly is true)
                                {
                                    AddFilteredMemberIDToRelatedAdapters(KeyListItemType.KeyGroup, CurrentElectronicKeyAdapter.UnderlyingElectronicKey.IDKeyGroup, ItemsToAdd);
                                    ItemsToAdd.Add(BackFillKeyListElementAdapters[i]);
                                }
                            }
                            else
                            {
                                AddFilteredMemberIDToRelatedAdapters(KeyListItemType.KeyGroup, CurrentElectronicKeyAdapter.UnderlyingElectronicKey.IDKeyGroup, ItemsToAdd);

                                ItemsToAdd.Add(BackFillKeyListElementAdapters[i]);
                            }
                        }
                        else
                        {
                            // With mode KeyGroup and a matching group the key is added whether
                            // ShowDirectDescendantsOnly is true or false, so these keys are never
                            // dropped.
                            if (FilterMembersMode is KeyListItemType.KeyGroup && FilteredMemberID == CurrentElectronicKeyAdapter.UnderlyingElectronicKey.IDKeyGroup)
                            {
                                if (ShowDirectDescendantsOnly is true)
                                {
                                    AddFilteredMemberIDToRelatedAdapters(KeyListItemType.KeyGroup, CurrentElectronicKeyAdapter.UnderlyingElectronicKey.IDKeyGroup, ItemsToAdd);
                                    
                                    // This compares the same two values that the outer condition
                                    // required to be equal, so the key is always added in this
                                    // branch.
                                    if (FilteredMemberID == CurrentElectronicKeyAdapter.UnderlyingElectronicKey.IDKeyGroup)
                                    {
                                        ItemsToAdd.Add(BackFillKeyListElementAdapters[i]);
                                    }
                                }

                                if (ShowDirectDescendantsOnly == false)
                                {
                                    AddFilteredMemberIDToRelatedAdapters(KeyListItemType.KeyGroup, CurrentElectronicKeyAdapter.UnderlyingElectronicKey.IDKeyGroup, ItemsToAdd);
                                    ItemsToAdd.Add(BackFillKeyListElementAdapters[i]);
                                }
                            }
                            else
                            {
                                // Keys outside the filtered group, and keys under any other mode,
                                // are added together with their group.
                                AddFilteredMemberIDToRelatedAdapters(KeyListItemType.KeyGroup, CurrentElectronicKeyAdapter.UnderlyingElectronicKey.IDKeyGroup, ItemsToAdd);
                                ItemsToAdd.Add(BackFillKeyListElementAdapters[i]);
                            }
                        }
                    }
                }
            }

            // The visible list is replaced only when neither sorting nor searching; otherwise
            // ItemsToAdd is used only by the search branch below.
            if (IsSorting == false && IsSearching == false)
            {
                // This path reads the orientation from MainLockchartGridView.Flipped, while
                // OpenAllNodes reads LockchartController.Flipped.
                if (MainLockchartGridView.Flipped == false)
                {
                    KeyListElementAdapters = new ObservableCollection<object>(ItemsToAdd);
                    Changed(nameof(KeyListElementAdapters));

                    if (KeyListElementAdapters.Count > 0)
                    {

                        // SelectedNodeIndex is kept when still in range, otherwise clamped to the
                        // last row; for example, index 5 with 3 rows selects index 2.
                        if (KeyListElementAdapters.Count > SelectedNodeIndex)
                        {
                            SelectedKeyListElementAdapter = KeyListElementAdapters[SelectedNodeIndex];
                        }
                        else
                        {
                            SelectedKeyListElementAdapter = KeyListElementAdapters[KeyListElementAdapters.Count - 1];
                        }
                    }

                    // The change is raised even when the list is empty and the previous selection
                    // was left as it was.
                    Changed("SelectedKeyListElementAdapter");

                    // The affected search fields are recomputed for the vertical columns and
                    // applied to the grid with true; the flipped branch uses the horizontal
                    // columns with false.
                    VerticalColumns.FieldsAfected = GetSearchFieldsAffected();

                    Changed("VerticalColumns");
                    MainLockchartGridView.SetupFieldsAffected(VerticalColumns, true);
                }
                else
                {
                    FlippedKeyListElementAdapters = new ObservableCollection<object>(ItemsToAdd);
                    Changed(nameof(FlippedKeyListElementAdapters));

                    if (FlippedKeyListElementAdapters.Count > 0)
                    {

                        if (FlippedKeyListElementAdapters.Count > SelectedNodeIndex)
                        {
                            FlippedSelectedKeyListElementAdapter = FlippedKeyListElementAdapters[SelectedNodeIndex];
                        }
                        else
                        {
                            FlippedSelectedKeyListElementAdapter = FlippedKeyListElementAdapters[FlippedKeyListElementAdapters.Count - 1];
                        }
                    }

                    Changed("FlippedSelectedKeyListElementAdapter");

                    HorizontalColumns.FieldsAfected = GetSearchFieldsAffected();

                    Changed("HorizontalColumns");
                    MainLockchartGridView.SetupFieldsAffected(HorizontalColumns, false);
                }

                // The service is told the shown data is the filtered set.
                KeyListLockchartService.SetDataMode(ItemsToAdd, KeyListDataMode.Filtered);
            }

            // IsSorting is consumed here: it is always cleared, and its previous value is passed
            // on only when a search is running.
            bool ShouldAutoSort = false;

            if (IsSorting == true)
            {
                ShouldAutoSort = true;

                IsSorting = false;
            }

            if (IsSearching == true)
            {
                // During a search the service keeps the items in Normal mode and DoWhenSearching
                // takes over display, optionally re-sorting.
                KeyListLockchartService.SetDataMode(ItemsToAdd, KeyListDataMode.Normal);

                DoWhenSearching(ShouldAutoSort);
            }
        
        }
    }

}
