/*
 * Loads the keys that can be handed out for the current system, hides those already listed in a
 * HandOutSelectKeyListParameter, and lets the user pick one. LoadData runs in the background,
 * removes the listed keys by ID, fills DataItems and registers it with SearchContext.
 * FilterSelectedList repeats that removal on DataItems after each search and after a reset.
 * SelectCKeyCommand sends the chosen key in a HandOutKeySelectedMessage and closes the view.
 */
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Messages.HandOuts;
using ElvoTor.Parameters.HandOutIn;
using ElvoTor.Services.Interfaces;
using ElvoTor.UIModel.Columns;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Search;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.HandOuts
{
    public class ViewModelSelectHandOutCKeyList : Bases.ViewModelSearchable<CKey>
    {
        #region Attributes

        private ObservableCollection<CKey> mDataItems;
        private ICKeysService mCKeysService;
        private CKey mSelectedItem;

        #endregion

        #region Constructor

        public ViewModelSelectHandOutCKeyList() : base(ColumnsSection.CKeyList)
        {
        }

        #endregion

        #region Deferred Constructor, Dispose and Public methods

        public override void DeferredConstructor()
        {
            // DataItems is not preset here; it stays null until LoadData assigns it, and
            // CanExecuteSelectCKey treats null as not selectable.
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
                // Resolved lazily from the ServiceLocator on first use and reused afterwards.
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
            // Reloads only while the service reports its data as not loaded.
            if (CKeysService.DataLoaded)
                return;

            Task mLoadData = LoadData();
        }

        public override void OnSearchDone(SearchDoneEventArgs<CKey> e)
        {
            DataItems = e.FilteredData;

            // Removes the keys listed in the parameter from the search result before the list is
            // shown.
            FilterSelectedList();

            Changed(nameof(DataItems));
        }

        public override void OnResetSearch()
        {
            // LoadData is not awaited, so FilterSelectedList works on whatever DataItems holds at
            // this moment; the reload itself also removes the listed keys.
            Task mLoadData = LoadData();
            FilterSelectedList();
        }

        public override void OnBeforeSearch(BeforeSearchEventArgs<CKey> e)
        {
            e.SourceData = null;
        }

        public void FilterSelectedList()
        {
            // Starts from an empty key list, so without a stored parameter the loop below does
            // nothing.
            var mKeysParameter = new HandOutSelectKeyListParameter(new System.Collections.Generic.List<object>());
            if (ParameterManager.ExistsParameter<HandOutSelectKeyListParameter>())
            {
                mKeysParameter = ParameterManager.GetParameter<HandOutSelectKeyListParameter>();
                // The fetched parameter is added back to ParameterManager unchanged.
                ParameterManager.AddParameter(mKeysParameter);
            }

            for (int mIndex = 0; mIndex < mKeysParameter.Keys.Count; mIndex++)
            {
                // Entries that are not CKey instances are skipped.
                if (mKeysParameter.Keys[mIndex] is CKey)
                {
                    // Finds the displayed key with the same ID; when none matches, Find yields
                    // null and nothing is removed. Example: DataItems with IDs 1, 2, 3 and a
                    // listed key with ID 2 leave 1 and 3.
                    var mCKey = DataItems.ToList().Find(c => c.ID == (mKeysParameter.Keys[mIndex] as CKey).ID);
                    var mRemoved = DataItems.Remove(mCKey);
                }
            }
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
                    // Keys of the current system that can be handed out, before the already listed
                    // ones are removed.
                    var mLoadedData = CKeysService.GetCKeysForHandOut(ProgramContext.Current.System.CurrentSystem.ID);

                    var mKeysParameter = new HandOutSelectKeyListParameter(new System.Collections.Generic.List<object>());
                    if (ParameterManager.ExistsParameter<HandOutSelectKeyListParameter>())
                    {
                        mKeysParameter = ParameterManager.GetParameter<HandOutSelectKeyListParameter>();
                        ParameterManager.AddParameter(mKeysParameter);
                    }

                    // Same ID-based removal as FilterSelectedList, applied to the fresh list
                    // before it is bound.
                    for (int mIndex = 0; mIndex < mKeysParameter.Keys.Count; mIndex++)
                    {
                        if (mKeysParameter.Keys[mIndex] is CKey)
                        {
                            var mCKey = mLoadedData.ToList().Find(c => c.ID == (mKeysParameter.Keys[mIndex] as CKey).ID);
                            var mRemoved = mLoadedData.Remove(mCKey);
                        }
                    }

                    DataItems = mLoadedData;

                    // The search source is the list after removal, so listed keys are absent from
                    // it too.
                    SearchContext.SetSourceData(DataItems);
                }
                catch
                {
                    // Any load failure is caught and reported with the localized errorloadingdata
                    // message.
                    MessageDialogManager.ShowError(LanguageManager["errorloadingdata"]);
                }
            });

            return mLoadData;
        }

        #endregion

        #region Commands Bindings

        private void BindCommands()
        {
            CloseViewCommandParams = new CloseViewCommandParams(this.ViewID, false);

            SelectCKeyCommand = new RelayCommand((Object) =>
            {
                // Checks the CanExecute conditions again before acting.
                if (!CanExecuteSelectCKey(Object)) return;

                // Publishes the selected key, then closes the view with the parameters built
                // above.
                MessageManager.Send(new HandOutKeySelectedMessage(SelectedItem));
                base.CloseViewCommand.Execute(CloseViewCommandParams);
            }, (Object) =>
            {
                return CanExecuteSelectCKey(Object);
            });
        }

        private bool CanExecuteSelectCKey(object Object)
        {
            // Selection requires loaded service data, a non-null and non-empty list, and a
            // selected row; each failed check returns false.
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
