/*
 * Lists the keys one person currently holds in the current system so that one of them can be
 * chosen for reprinting a hand-out. The constructor registers a HandOutKeyListParameter.
 * DeferredConstructor then takes the person from the ShowCardParameter, keeps a clone and sets the
 * title, and starts loading keys in the background without awaiting them. Choosing a key leaves a
 * SelectedKeyHandOutReprintParameter with ParameterManager and closes the view, which is how the
 * choice is passed back. Column layout comes from the KeysInPossessionList section, which the
 * settings command also opens.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.KeysInPossessionList;
using ElvoTor.Managers;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Parameters.Cards;
using ElvoTor.Parameters.HandOutIn;
using ElvoTor.Services.Interfaces;
using ElvoTor.UIModel.Columns;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;

namespace ElvoTor.ViewModels.Views.HandOuts
{
    public class
        ViewModelSelectHandedOutKeyToReprint : ViewModelSearchable<KeysInPossessionListItemAdapter>
    {
        private KeysInPossessionListItemAdapter          _selectedItem;
        private ObservableCollection<KeysInPossessionListItemAdapter> _dataItems;
        private IKeysInPossessionListService _keysInPossessionListService;
        private Person              _originalEmployee;
        private string              _title;

        public ViewModelSelectHandedOutKeyToReprint() : base(ColumnsSection.KeysInPossessionList)
        {
            // Registered at construction time, before DeferredConstructor runs.
            ParameterManager.AddParameter(new HandOutKeyListParameter());
        }

        public override void DeferredConstructor()
        {
            // Assigned to the field directly, so no change notice is raised; it gives DataItems an
            // empty, non-null list until the background load replaces it.
            _dataItems = new ObservableCollection<KeysInPossessionListItemAdapter>();

            SetParameters();

            // SetParameters has to run first, because GetDataItems reads OriginalEmployee's ID and
            // IDUser.
            var loadTask = GetDataItemsAsync();

            SetApplicationPropertyChangedEvent();
            SetInitialProperties();
            SetCommands();
        }

        public override void Dispose()
        {
            ReleaseApplicationPropertyChangedEvent();
        }

        #region Public Properties

        /// <summary>
        /// Plain property with no change notice; only SetParameters assigns it.
        /// </summary>
        public Person OriginalEmployee
        {
            get => _originalEmployee;
            set => _originalEmployee = value;
        }

        /// <summary>
        /// Assigned once in SetParameters and raises no change notice.
        /// </summary>
        public string Title
        {
            get => _title;
            set => _title = value;
        }

        public KeysInPossessionListItemAdapter SelectedItem
        {
            get => _selectedItem;
            set
            {
                _selectedItem = value;
                Changed(nameof(SelectedItem));
            }
        }

        public ObservableCollection<KeysInPossessionListItemAdapter> DataItems
        {
            get => _dataItems;
            set
            {
                _dataItems = value;
                Changed(nameof(DataItems));
            }
        }

        public IKeysInPossessionListService KeysInPossessionListService
        {
            get
            {
                if (_keysInPossessionListService == null)
                {
                    _keysInPossessionListService =
                        ServiceLocator.Current.GetService<IKeysInPossessionListService>();
                }

                return _keysInPossessionListService;
            }
        }

        private void SetInitialProperties()
        {
            CloseVisible = true;
        }

        private Task GetDataItemsAsync()
        {
            return Task.Run(GetDataItems);
        }

        #endregion

        #region Initialization

        private void SetParameters()
        {
            // Assumes a ShowCardParameter is registered, because the result is used without a
            // check.
            var p = ParameterManager.GetParameter<ShowCardParameter>();
            // The parameter's Element must be a Person or the cast throws; the view keeps a clone
            // rather than the parameter's instance.
            OriginalEmployee = ((Person)p.Element).CloneEntity();

            // The title is fixed and does not depend on the person or the loaded keys.
            Title = LanguageManager["Keys_to_List"];
        }

        #endregion

        #region Commands

        public ICommand ListSettingsCommand       { get; set; }
        public ICommand SelectKeyCommand { get; set; }

        private void SetCommands()
        {
            CloseViewCommandParams = new CloseViewCommandParams(ViewID, false);

            SelectKeyCommand =
                new RelayCommand(OnSelectKeyCommand, CanSelectKeyCommand);

            ListSettingsCommand =
                new RelayCommand(OnListSettingsCommand);
        }

        private void OnListSettingsCommand(object o)
        {
            ColumnsActions.ShowColumnsView(ColumnsSection.KeysInPossessionList, null);
        }

        /// <summary>
        /// A selection alone enables the command; unlike the template list, it has no check that
        /// the data has loaded.
        /// </summary>
        private bool CanSelectKeyCommand(object arg)
        {
            if (SelectedItem == null)
            {
                return false;
            }

            return true;
        }

        private void OnSelectKeyCommand(object o)
        {
            ForceToSaveFocusedElement();

            // The parameter is added before the view closes, so it is already in ParameterManager
            // when the view is gone.
            ParameterManager.AddParameter(new SelectedKeyHandOutReprintParameter(SelectedItem));
            ViewManager.CloseView(ViewID);
        }

        #endregion

        #region Events

        private void SetApplicationPropertyChangedEvent()
        {
        }

        private void ReleaseApplicationPropertyChangedEvent()
        {
        }

        #endregion

        #region Loaded Methods

        private void GetDataItems()
        {
            try
            {
                // Keys are filtered by the current system's ID together with the cloned person's
                // ID and IDUser.
                var buffer =
                    KeysInPossessionListService.GetKeysInPossessionListBySystem(
                        ProgramContext.Current.System.CurrentSystem.ID, OriginalEmployee.ID, OriginalEmployee.IDUser);
                DataItems = buffer;
            }
            catch
            {
                // Any exception from the service shows this error, and DataItems stays the empty
                // collection created in DeferredConstructor.
                MessageDialogManager.ShowError(LanguageManager["Maximum_number_of_handouts_has_been_reached"]);
            }
        }

        #endregion
    }
}
