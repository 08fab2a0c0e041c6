/*
 * Backs the settings fragment with a flag that shows the user list only to supervisors, the
 * current system's data, and commands to change the system key PIN or open the signed-in user's
 * card. All three commands are created in the constructor, so they are ready before any view binds
 * to them. Each command and property reads the shared ProgramContext when it runs, not when the
 * view model is built.
 */
#region Using Directives

using System.Windows.Input;
using ElvoTor.Commands;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.Parameters.Cards;
using ElvoTor.ViewModels.Bases;

#endregion

namespace ElvoTor.ViewModels.Fragments.Settings
{
    public class ViewModelFragmentSettings : ViewModelFragment
    {

        #region Structors

        public ViewModelFragmentSettings()
        {
            InitializeObjects();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Recomputed on every read from the authenticated user's role, so it is true only for
        /// Supervisor; it needs an authenticated user to be present.
        /// </summary>
        public bool UserListVisible => ProgramContext.Current.Authentication.AuthenticatedUser.Role ==
                                       Types.User.UserRole.Supervisor;

        public ICommand ShowUserCardCommand { get; private set; }

        public ICommand ChangePINCommand { get; private set; }

        public ShowCardCommand ShowCardCommand { get; set; }

        public SystemData SystemData => ProgramContext.Current.System.CurrentSystem;

        #endregion

        #region Implementation

        #region Initialization

        private void InitializeObjects()
        {
            ShowCardCommand = new ShowCardCommand();
            ChangePINCommand = new Utils.Commands.RelayCommand(ExecuteChangePinCommand);
            ShowUserCardCommand = new Utils.Commands.RelayCommand(ExecuteShowUserCardCommand);
        }

        #endregion

        #region Command Methods

        /// <summary>
        /// In read-only mode this shows the read-only dialog and returns; otherwise it asks
        /// ICKeyActions to show the PIN change for the SystemKey port.
        /// </summary>
        private void ExecuteChangePinCommand(object parameter)
        {
            if (ProgramContext.Current.IsReadOnlyMode)
            {
                MessageDialogManager.ShowReadOnlyMode();
                return;
            }

            Utils.DependencyInjection.ServiceLocator.Current.GetService<Actions.Interfaces.ICKeyActions>().ShowChangePIN(CLIQApi.Types.CLIQAPIPDPort.SystemKey);
        }

        private void ExecuteShowUserCardCommand(object parameter)
        {
            // The authenticated user is queued as a ShowCardParameter before ShowCard is called;
            // unlike the PIN change, this path has no read-only check.
            ParameterManager.AddParameter(new ShowCardParameter(ProgramContext.Current.Authentication
                .AuthenticatedUser));
            Utils.DependencyInjection.ServiceLocator.Current.GetService<Actions.Interfaces.IUserActions>().ShowCard();
        }

        #endregion

        #endregion

    }
}
