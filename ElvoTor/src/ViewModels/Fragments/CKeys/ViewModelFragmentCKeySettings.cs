/*
 * Drives the key settings fragment with two commands bound to the view: one changes the PIN of the
 * system key port, the other opens the signed-in user's card. Both fetch their action services
 * from ServiceLocator each time they run rather than holding them.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Context;
using ElvoTor.Parameters.Cards;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Fragments.CKeys
{
    public class ViewModelFragmentCKeySettings : ViewModelFragment
    {

        ICommand _showUserCardCommand;
        ICommand _changePINCommand;

        public ViewModelFragmentCKeySettings()
        {
            _InitializeCommands();
        }

        /// <summary>
        /// True only when the authenticated user is a supervisor; it is read afresh from
        /// ProgramContext each time the binding asks.
        /// </summary>
        public bool UserListVisible => ProgramContext.Current.Authentication.AuthenticatedUser.Role == Types.User.UserRole.Supervisor;


        #region commands
        public ICommand ShowUserCardCommand { get => _showUserCardCommand; private set => _showUserCardCommand = value; }
        public ICommand ChangePINCommand { get => _changePINCommand; private set => _changePINCommand = value; }

        #endregion
        void _InitializeCommands()
        {
            ChangePINCommand = new RelayCommand((param) =>
            {
                // In read-only mode the PIN change is refused with a notice.
                if (ProgramContext.Current.IsReadOnlyMode)
                {
                    MessageDialogManager.ShowReadOnlyMode();
                    return;
                }
                ServiceLocator.Current.GetService<ICKeyActions>().ShowChangePIN(CLIQAPIPDPort.SystemKey);
            });
            ShowUserCardCommand = new RelayCommand((param) =>
            {
                // ShowCard takes no argument, so the user goes through ParameterManager and must
                // be added before the call.
                ParameterManager.AddParameter(new ShowCardParameter(ProgramContext.Current.Authentication.AuthenticatedUser));
                ServiceLocator.Current.GetService<IUserActions>().ShowCard();
            });
        }

    }
}
