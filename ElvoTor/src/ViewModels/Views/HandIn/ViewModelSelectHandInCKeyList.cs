/*
 * Loads the keys that can be handed in for the current system, optionally narrowed to one person,
 * and lets the user pick one of them. DeferredConstructor starts the background load in LoadData,
 * which fills DataItems and registers it with SearchContext. Search results then replace DataItems
 * through OnSearchDone, and a reset reloads the keys from the service. SelectCKeyCommand sends the
 * chosen key in a HandInKeySelectedMessage and then closes the view.
 */
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Messages.HandIns;
using ElvoTor.Parameters.HandOutIn;
using ElvoTor.Services.Interfaces;
using ElvoTor.UIModel.Columns;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Search;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.HandIn
{
    public class ViewModelSelectHandInCKeyList : Bases.ViewModelSearchable<CKey>
    {
        #region Attributes

        private ObservableCollection<CKey> mDataItems;
        private ICKeysService mCKeysService;
        private CKey mSelectedItem;
        /// <summary>
        /// Person ID the list was last loaded for; it is 0 when no SetupHandInKeyListParameter
        /// existed at load time.
        /// </summary>
        private int mIDSelectedPersonFilter;

        #endregion

        #region Constructor

        public ViewModelSelectHandInCKeyList() : base(ColumnsSection.CKeyList)
        {
        }

        #endregion

        #region Deferred Constructor, Dispose and Public methods

        public override void DeferredConstructor()
        {
            mDataItems = new ObservableCollection<CKey>();

            // The returned task is not awaited, so the remaining setup steps run while the keys
            // are still loading.
            Task mLoadData = LoadData();
            LoadFilteredColumsList();
            SetCloseViewVisibility();
            BindCommands();
        }


        public override void Dispose()
        {
            ReleaseCommands();
        }

        public ObservableCollection<CKey> DataItems
        {
            get
            {
                return mDataItems;
            }

            set
            {
                mDataItems = value;
                Changed(nameof(DataItems));
            }
        }

        public CKey SelectedItem
        {
            get
            {
                return mSelectedItem;
            }

            set
            {
                mSelectedItem = value;
                Changed(nameof(SelectedItem));
            }
        }

        public ICKeysService CKeysService
        {
            get
            {
                // Resolved from the ServiceLocator on first access and reused afterwards.
                if (mCKeysService == null)
                {
                    mCKeysService = ServiceLocator.Current.GetService<ICKeysService>();
                }

                return mCKeysService;
            }
        }

        public ICommand SelectCKeyCommand
        {
            get;
            private set;
        }

        public override void Refresh()
        {
            // Reloads only when the service reports that its data is not loaded yet.
            if (CKeysService.DataLoaded)
                return;

            Task mLoadData = LoadData();
        }

        public override void OnSearchDone(SearchDoneEventArgs<CKey> e)
        {
            // The search result replaces the whole bound collection rather than editing it in
            // place.
            DataItems = e.FilteredData;

            Changed(nameof(DataItems));
        }

        public override void OnResetSearch()
        {
            Task mLoadData = LoadData();
        }

        public override void OnBeforeSearch(BeforeSearchEventArgs<CKey> e)
        {
            // SourceData is left null here; the loaded list reaches the search through
            // SearchContext.SetSourceData in LoadData.
            e.SourceData = null;
        }

        #endregion

        #region Action Permissions

        private void SetCloseViewVisibility()
        {
            CloseVisible = true;
        }

        #endregion

        #region Columns

        private void LoadFilteredColumsList()
        {
        }

        #endregion

        #region Data Loading Methods

        private Task LoadData()
        {
            var mLoadData = Task.Run(() =>
            {
                try
                {
                    var mLoadedData = new ObservableCollection<CKey>();

                    // Reset on each load, so a person filter from an earlier load does not carry
                    // over when the parameter is gone.
                    mIDSelectedPersonFilter = 0;

                    if (ParameterManager.ExistsParameter<SetupHandInKeyListParameter>())
                    {

                        var mParameter = ParameterManager.GetParameter<SetupHandInKeyListParameter>();
                        mIDSelectedPersonFilter = mParameter.IDPerson;

                        // With the parameter present, the service call also gets
                        // mParameter.IDPerson; otherwise the overload taking only the system ID is
                        // used.
                        mLoadedData = CKeysService.GetCKeysForHandIn(ProgramContext.Current.System.CurrentSystem.ID, mIDSelectedPersonFilter);
                    }
                    else
                    {
                        mLoadedData = CKeysService.GetCKeysForHandIn(ProgramContext.Current.System.CurrentSystem.ID);
                    }

                    DataItems = mLoadedData;

                    // Registers the loaded collection with SearchContext as the source for
                    // searches.
                    SearchContext.SetSourceData(DataItems);
                }
                catch
                {
                    // Any exception from the load is caught here and shown as the localized
                    // errorloadingdata message, and DataItems keeps its previous value.
                    MessageDialogManager.ShowError(LanguageManager["errorloadingdata"]);
                }
            });

            return mLoadData;
        }

        #endregion

        #region Commands Bindings

        private void BindCommands()
        {
            // Close parameters for this view, used by the select command to close it after a pick.
            CloseViewCommandParams = new CloseViewCommandParams(this.ViewID, false);

            SelectCKeyCommand = new RelayCommand((Object) =>
            {
                // Checks the same conditions as CanExecute again before acting.
                if (!CanExecuteSelectCKey(Object)) return;

                MessageManager.Send(new HandInKeySelectedMessage(SelectedItem));
                base.CloseViewCommand.Execute(CloseViewCommandParams);
            }, (Object) =>
            {
                return CanExecuteSelectCKey(Object);
            });
        }

        private bool CanExecuteSelectCKey(object Object)
        {
            // Selection is allowed only once the service has loaded, the list is non-null and
            // non-empty, and a row is selected; any failed check returns false.
            if (CKeysService.DataLoaded == false)
                return false;

            if (DataItems == null)
                return false;

            if (DataItems.Count <= 0)
                return false;

            if (SelectedItem == null)
                return false;

            return true;
        }

        private void ReleaseCommands()
        {

        }

        #endregion
    }
}
