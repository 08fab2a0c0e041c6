/*
 * Presents the current system's users as a searchable list and offers delete, report and lockchart
 * commands. DeferredConstructor creates the commands, starts a background load through
 * IUsersService and subscribes to UserUpdatedMessage; Dispose drops that subscription. The
 * background load replaces DataItems and hands the same collection to the search context. A
 * finished search replaces DataItems with its filtered result, and a reset search reloads from the
 * service. User updates raised elsewhere are patched into the list by ID, and the current search
 * is then run again.
 */
#region Using Directives

using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.Managers.Reports.Interfaces;
using ElvoTor.Messages.List;
using ElvoTor.Messages.Users;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Authentication;
using ElvoTor.Types.UI;
using ElvoTor.UIModel.Columns;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Search;
using ElvoTor.ViewModels.Bases;

#endregion

namespace ElvoTor.ViewModels.Fragments.Users
{
    public class ViewModelFragmentUserList : ViewModelSearchable<User>
    {

        #region Structors

        public ViewModelFragmentUserList() : base(ColumnsSection.UserList)
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Commands are created first so bindings find them; UpdateUsers is not awaited, so the
        /// subscription is made while the load may still be running.
        /// </summary>
        public override void DeferredConstructor()
        {
            InitializeObjects();
            UpdateUsers();
            SubscribeToMessages();
        }

        public override void Dispose()
        {
            UnsubscribeToMessages();
            base.Dispose();
        }

        #endregion

        #region Properties

        public User SelectedUser { get; set; }

        /// <summary>
        /// Every assignment raises a change notification, including assignments from the background
        /// load.
        /// </summary>
        public ObservableCollection<User> DataItems
        {
            get
            {
                return _dataItems;
            }
            set
            {
                _dataItems = value;
                Changed(nameof(DataItems));
            }
        }

        /// <summary>
        /// Resolved from the service locator on first use and cached for the life of this view
        /// model.
        /// </summary>
        public IUsersService UsersService
        {
            get
            {
                if (_usersService == null)
                {
                    _usersService = ServiceLocator.Current.GetService<IUsersService>();
                }

                return _usersService;
            }
        }

        #endregion

        #region ViewModelFragment

        /// <summary>
        /// The base check is called twice and the second result is returned; when the first call
        /// allows leaving, the search text is cleared first.
        /// </summary>
        public override bool TransitionAllowed()
        {
            if (base.TransitionAllowed())
            {
                ClearTextButtonCommand.Execute(null);
            }

            return base.TransitionAllowed();
        }

        /// <summary>
        /// Does nothing once the service reports its data loaded. Otherwise it starts a reload
        /// without waiting and at once sends ListDataLoadedMessage with true, before the load has
        /// finished.
        /// </summary>
        public override void Refresh()
        {
            if (UsersService.DataLoaded)
            {
                return;
            }

            UpdateUsers();

            MessageManager.Send(new ListDataLoadedMessage(ListEntityType.Users, true));
        }

        #endregion

        #region Search

        /// <summary>
        /// The filtered collection replaces the shown list, so deleting or editing now works on the
        /// search result.
        /// </summary>
        public override void OnSearchDone(SearchDoneEventArgs<User> e)
        {
            DataItems = e.FilteredData;

            // Need to refresh to send data loaded = false in case 0 rows were found,
            // in order to toggle BusyControls
            Changed(nameof(DataItems));
        }

        public override void OnResetSearch()
        {
            UpdateUsers();
        }

        public override void OnBeforeSearch(BeforeSearchEventArgs<User> e)
        {
            e.SourceData = null;
        }

        #endregion

        #region Commands

        public ICommand DeleteUserCommand { get; private set; }

        public ICommand ShowReportCommand { get; set; }

        public ICommand ShowLockchartCommand { get; private set; }

        #region Initialization

        private void InitializeObjects()
        {
            DeleteUserCommand = new RelayCommand(ExecuteDeleteUserCommand, CanExecuteDeleteUserCommand);
            ShowReportCommand = new RelayCommand(ExecuteShowReportCommand);
            ShowLockchartCommand = new RelayCommand(ExecuteShowLockchartCommand);
        }

        #endregion

        #region CanExecute

        /// <summary>
        /// False when the list is null, empty or nothing is selected; for example, three users with
        /// no selection gives false.
        /// </summary>
        private bool CanExecuteDeleteUserCommand(object parameter)
        {
            if (DataItems == null)
            {
                return false;
            }

            if (DataItems.Count <= 0)
            {
                return false;
            }

            if (SelectedUser == null)
            {
                return false;
            }

            return true;
        }

        #endregion

        #region Execute

        /// <summary>
        /// The guard is repeated because Execute can be reached without CanExecute; read-only mode
        /// then stops the delete before IUserActions is asked.
        /// </summary>
        private void ExecuteDeleteUserCommand(object parameter)
        {
            if (!CanExecuteDeleteUserCommand(parameter))
            {
                return;
            }

            if (ProgramContext.Current.IsReadOnlyMode)
            {
                MessageDialogManager.ShowReadOnlyMode();
                return;
            }

            ServiceLocator.Current.GetService<IUserActions>().DeleteUser(SelectedUser);
        }

        private void ExecuteShowReportCommand(object parameter)
        {
            ServiceLocator.Current.GetService<IReportManager>().GenerateUserListReport(true);
        }

        private void ExecuteShowLockchartCommand(object parameter)
        {
            ServiceLocator.Current.GetService<ICKeyActions>().ShowLockchart();
        }

        #endregion

        #endregion

        #region Messages

        private void SubscribeToMessages()
        {
            MessageManager.Subscribe<UserUpdatedMessage>(OnUserUpdated);
        }

        private void UnsubscribeToMessages()
        {
            MessageManager.Unsubscribe<UserUpdatedMessage>(OnUserUpdated);
        }

        /// <summary>
        /// A linear scan replaces the first item whose ID matches. If the list is null or nothing
        /// matches, nothing is replaced, but the notification and the new search still run. When
        /// the updated user is the signed-in user, the new data is also copied into that user
        /// through AssignEntity.
        /// </summary>
        private void OnUserUpdated(UserUpdatedMessage message)
        {
            for (var i = 0; DataItems != null && i < DataItems.Count; i++)
            {
                if (DataItems[i].ID == message.User.ID)
                {
                    DataItems[i] = message.User;
                    break;
                }
            }

            Changed(nameof(DataItems));
            SearchContext.Search(SearchTextLabel);

            if (message.User.ID == ProgramContext.Current.Authentication.AuthenticatedUser.ID)
            {
                ProgramContext.Current.Authentication.AuthenticatedUser.AssignEntity(message.User);
            }
        }

        #endregion

        #region User Loader

        /// <summary>
        /// If the service already reports its data loaded, ListDataLoadedMessage with false is sent
        /// before the reload. The users of the current system's ID are then fetched and set as both
        /// DataItems and the search source. Any exception is caught and shown as the localized
        /// error under key "504", so it never reaches the caller's task.
        /// </summary>
        private void LoadUsers()
        {
            try
            {
                if (UsersService.DataLoaded)
                {
                    MessageManager.Send(new ListDataLoadedMessage(ListEntityType.Users, false));
                }

                var users = UsersService.GetUsersBySystem(ProgramContext.Current.System.CurrentSystem.ID);
                DataItems = users;
                SearchContext.SetSourceData(DataItems);
            }
            catch
            {
                // Something bad happened, show generic error
                MessageDialogManager.ShowError(LanguageManager["504"]);
            }
        }

        /// <summary>
        /// Runs LoadUsers on the thread pool; callers in this class drop the returned task, so
        /// completion is not awaited.
        /// </summary>
        private Task UpdateUsers()
        {
            return Task.Run(LoadUsers);
        }

        #endregion

        #region ========== FIELDS ==========

        private ObservableCollection<User> _dataItems;

        private IUsersService _usersService;

        #endregion

    }
}
