using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using ElvoTor.Context;
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.Messages.CylinderGroups;
using ElvoTor.Messages.Windows;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.Lists;
using ElvoTor.ViewModels.Bases;

namespace ElvoTor.ViewModels.Fragments.Cylinders
{
    /// <summary>
    /// Loading, searching and the message and window handlers of the cylinder list.
    /// </summary>
    public partial class ViewModelFragmentCylinderList : ViewModelSearchable<CylinderListItemAdapter>
    {
        /// <summary>
        /// Set while the list data is being loaded again; the next grouping pass consumes it.
        /// </summary>
        private bool dataReloading;

        /// <summary>
        /// Set while a group is opened or closed, so a grouping pass keeps the node states.
        /// </summary>
        private bool nodeStateChanged;

        /// <summary>
        /// Shown while the list data is not loaded yet or is being loaded again.
        /// </summary>
        public Visibility BusyVisibility => (dataReloading || !CylinderListService.DataLoaded) ? Visibility.Visible : Visibility.Collapsed;

        /// <summary>
        /// The open/close button closes every group when any is opened, and opens them otherwise.
        /// </summary>
        public string SelectOpenCloseToolTip => DataItems != null && DataItems.Any(x => x.ID.ItemType == CylinderListItemType.CylinderGroup && x.NodeState == ListNodeState.Opened)
            ? LanguageManager[GlobalDictionary.TOOLTIP_CLOSE_NODES]
            : LanguageManager[GlobalDictionary.TOOLTIP_OPEN_NODES];

        /// <summary>
        /// True while the list shows the result of a search text.
        /// </summary>
        private bool WasSearchExecuted => IsFiltered;

        /// <summary>
        /// The search text typed in the list.
        /// </summary>
        private string SearchPattern => SearchTextLabel;

        private void SetCurrentSearchField()
        {
            // The search starts over all searchable columns.
            if (SearchableItems != null && SearchableItems.Count > 0)
            {
                SelectedSearchableItem = SearchableItems[0];
            }
        }

        private void DeferredInitCommands()
        {
            GetCylinderListShowAllConfiguration();
            InitializeCommands();
            RegisterMessages();
        }

        private void InitUpdateFirmwareVisibility()
        {
            _updateFirmwareVisbilityIsSet = false;
            Changed(nameof(UpdateFirwareVisible));
        }

        private void CleanUp()
        {
            UnRegisterMessages();
        }

        /// <summary>
        /// Loads the cylinder list of the current system with the selected filter state. The list
        /// is bound, so it is fetched and assigned on the UI thread.
        /// </summary>
        private Task PrepareData(bool reset = false)
        {
            return Task.Run(() =>
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    DataItems = CylinderListService.GetCylinderListBySystem(ProgramContext.Current.System.CurrentSystem.ID, SelectedFilterStates, reset);
                    CylinderListService.SetDataMode(DataItems, CylinderListDataMode.Normal);
                    Changed(nameof(DataItems));
                    Changed(nameof(SelectOpenCloseToolTip));
                });

                AsyncBackgroundListDataLoad();
            });
        }

        private Task RefreshDataAsync(bool reset)
        {
            return PrepareData(reset);
        }

        /// <summary>
        /// Loads the list again and runs the current search over it.
        /// </summary>
        private async Task ExecuteSearchAsync(bool reset)
        {
            await PrepareData(reset);
            SearchContext.SetSourceData(DataItems);
            SearchContext.Search(SearchPattern);
        }

        private Task SearchDataItemsAsync(string pattern)
        {
            SearchTextLabel = pattern;
            return ExecuteSearchAsync(true);
        }

        /// <summary>
        /// An unfiltered list is searched again so its rows show the updated values.
        /// </summary>
        private async Task ResearchWhenContionalFormatAndNotFilteredAsync()
        {
            if (!WasSearchExecuted)
            {
                await ExecuteSearchAsync(false);
            }
        }

        /// <summary>
        /// Opens the groups that hold the cylinders found by the search.
        /// </summary>
        private Task PrepareCylinderListDataAsync(ObservableCollection<CylinderListItemAdapter> cylinderListData)
        {
            var openedItems = new ObservableCollection<CylinderListItemAdapter>();
            foreach (var item in cylinderListData)
            {
                if (item.ID.ItemType == CylinderListItemType.CylinderGrouped)
                {
                    AddExpandedChildElements(CylinderListItemType.CylinderGroup, ((CylinderListItemCylinderGroupedAdapter)item).UnderlyingCylinder.IDCylinderGroup, openedItems);
                }
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Adds the header row of a group to the list unless it is there already.
        /// </summary>
        private void AddGroupHeaderItem(CylinderListItemType itemType, int itemID, ObservableCollection<CylinderListItemAdapter> list)
        {
            if (list.Any(x => x.ID.ItemType == itemType && x.ID.ID == itemID))
            {
                return;
            }

            var header = CylinderListService.GetFullCylinderListBySystem(ProgramContext.Current.System.CurrentSystem.ID)
                .FirstOrDefault(x => x.ID.ItemType == itemType && x.ID.ID == itemID);
            if (header != null)
            {
                list.Add(header);
            }
        }

        /// <summary>
        /// Delete is offered for a selection of manually created elements only.
        /// </summary>
        private bool CheckButtonDeleteVisible(object sender)
        {
            return CMDModifyCanExecute(sender);
        }

        private void OnNewProgramContextAvailable()
        {
            InitTrackerActions();
            Changed(nameof(CreateManuallyCylindersEnabled));
            Changed(nameof(PrintCylinderListEnabled));
        }

        private void On_CylinderGroupUpdatedMessage(CylinderGroupUpdatedMessage message)
        {
            CylinderListService.SetDataMode(DataItems, CylinderListDataMode.Normal);
            CylinderListService.UpdateCylinderGroup(new CylinderListItemCylinderGroupAdapter(message.CylinderGroup));

            SearchContext.SetSourceData(DataItems);

            Changed(nameof(DataItems));
        }

        /// <summary>
        /// Recomputes the low-resolution flag with the same threshold as when the list is
        /// activated.
        /// </summary>
        private void On_MainWindowSizeChangedMessage(MainWindowSizeChangedMessage message)
        {
            if (message.Window is ElvoTor.Views.General.ViewMain)
            {
                int minResolution = ElvoTor.Themes.Utils.MainButtonsMinWidth.MinResolution - 50;
                if (LanguageManager.IDLanguage == "en-US")
                {
                    minResolution = ElvoTor.Themes.Utils.MainButtonsMinWidth.MinResolution;
                }

                ProgramContext.Current.UI.IsLowResolution = message.Size.Width < minResolution;
                IsLowResolution = ProgramContext.Current.UI.IsLowResolution;
                Changed(() => IsLowResolution);
            }
        }
    }
}
