/*
 * Backs a password prompt for the current Windows user. The accept command receives the password
 * box control itself as its parameter. Its can-execute check keeps it disabled while the box is
 * null or empty. On accept, the password is wrapped as a ProtectedString, stored in an
 * AuthenticationResultParameter, and the view is closed. Domain and User are filled once during
 * setup and raise no change notice.
 */
using System.Security.Principal;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using WPFInstaller.Managers.Views.Commands.CommandsParameters;
using WPFInstaller.Parameters.Authentication;
using WPFInstaller.Utils.Commands;
using ElvoTor.Utils.Security;
using WPFInstaller.Utils.Installation;
using WPFInstaller.ViewModels.Bases;

namespace WPFInstaller.ViewModels.Views.General
{
    public class ViewModelTypeDomainPassword: ViewModelBase
    {
        public System.Windows.Input.ICommand AcceptPasswordCommand { get; set; }

        public ViewModelTypeDomainPassword() { }

        public override void DeferredConstructor()
        {
            CloseViewCommandParams = new CloseViewCommandParams(ViewID);
            // The second lambda is the can-execute check, so the accept button's enabled state
            // follows the password box content.
            AcceptPasswordCommand = new RelayCommand((p) => { AcceptPasswordCommand_Execute(p); }, (p) => { return _canExecuteAcceptPasswordCommand(p); });

            _establishViewAsCloseable();
        }

        private void AcceptPasswordCommand_Execute(object args)
        {
            // The check is repeated because Execute can be called directly without consulting
            // CanExecute first.
            if (!_canExecuteAcceptPasswordCommand(args))
                return;

            RadPasswordBox passwordBox = (RadPasswordBox)args;
            ProtectedString adminPassword = ProtectedString.FromSecureString(passwordBox.SecurePassword);

            ParameterManager.AddParameter(new AuthenticationResultParameter(adminPassword));
            // The view closes through the shared close command with this view's parameters, right
            // after the result is stored.
            CloseViewCommand.Execute(CloseViewCommandParams);
        }

        private bool _canExecuteAcceptPasswordCommand(object args)
        {
            // This is a direct cast, so a parameter of another type throws instead of returning
            // false. Only null reaches the check below.
            RadPasswordBox passwordBox = (RadPasswordBox)args;
            if (passwordBox == null)
                return false;
            // The secure password is converted to a ProtectedString and its data is read, only to
            // test whether it is empty.
            if (string.IsNullOrEmpty(ProtectedString.FromSecureString(passwordBox.SecurePassword).GetData()))
            {
                return false;
            }

            return true;
        }

        private void _establishViewAsCloseable()
        {
            CloseVisible = true;
            // Domain carries a display prefix, for example "Domain: " followed by the domain name.
            // User is the name of the process's current Windows identity.
            Domain = "Domain: " + StringUtils.DomainName();
            User = WindowsIdentity.GetCurrent().Name;
        }

        public string Domain
        {
            get
            {
                return _domain;
            }
            private set
            {
                _domain = value;
            }
        }

        public string User
        {
            get
            {
                return _user;
            }
            private set
            {
                _user = value;
            }
        }

        private string _domain;
        private string _user;
    }
}
