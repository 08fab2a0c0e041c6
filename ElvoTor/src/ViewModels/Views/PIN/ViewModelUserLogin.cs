using System;
using System.Linq;
using System.Windows.Input;
using Telerik.Windows.Controls;
using ElvoTor.ViewModels.Bases;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.DataModel;
using ElvoTor.Parameters.Authentication;
using ElvoTor.Utils;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Managers;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.Security;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.Authentication;

namespace ElvoTor.ViewModels.Views.PIN
{
    /// <summary>
    /// The view model for the /Views/PIN/ViewUserLogin view
    /// </summary>
    public class ViewModelUserLogin : ViewModelBase
    {
        #region Private Variables

        private SystemData mSystem;

        private String mUsername;

        private String mMKSAndProject;

        private ICommand mLoginCommand;

        #endregion

        #region Constructors
        /// <summary>
        /// The default class constructor
        /// </summary>
        public ViewModelUserLogin()
        {
            
        }

        /// <summary>
        /// Runs after construction because it reads ViewID, ParameterManager and LanguageManager
        /// from the base class. Commands are registered before parameters are read, so a missing
        /// ShowUserLoginViewParameter fails only after the command exists.
        /// </summary>
        public override void DeferredConstructor()
        {
            //RegisterURICommand RelayCommand
            registerURICommand();
            initializeParameters();
            setupWindowButtonVisibility();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the username of the user logging in
        /// </summary>
        public String Username
        {
            get
            {
                return mUsername;
            }
            set
            {
                mUsername = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the System and its system number
        /// </summary>
        public String MKSAndProject
        {
            get
            {
                return mMKSAndProject;
            }
            set
            {
                mMKSAndProject = value;
            }
        }

        
        /// <summary>
        /// Handles the logic for accepting the user password
        /// </summary>
        public ICommand LoginCommand
        {
            get
            {
                return mLoginCommand;
            }
            set
            {
                mLoginCommand = value;
            }
        }

        #endregion

        #region Private Methods 

        /// <summary>
        /// Setups the window button visibility for the view
        /// </summary>
        private void setupWindowButtonVisibility()
        {
            //Setup Visibility of window buttons
            MinimizeVisible = true;
            MaximizeVisible = true;
            RestoreVisible = true;
            IsResizable = true;
            CloseVisible = true;
            HelpVisible = true;
            AboutVisible = true;
        }


        /// <summary>
        /// Initialize the parameters from the parameters manager
        /// </summary>
        private void initializeParameters()
        {
            //Get showLogin parameter to get the system
            ShowUserLoginViewParameter showLoginParameter = ParameterManager.GetParameter<ShowUserLoginViewParameter>();

            // mSystem must be set before any login attempt, because attemptLogin looks the user up
            // by mSystem.ID.
            mSystem = showLoginParameter.System;

            // The header shows only the system number, even though the property name suggests a
            // project name as well.
            MKSAndProject = mSystem.SystemNumber;

        }

        private void registerURICommand()
        {
            CloseViewCommandParams = new CloseViewCommandParams(ViewID);

            LoginCommand = new RelayCommand(LoginExecuted, LoginCanExecute);

        }

        /// <summary>
        /// This checks only that a username is present. An empty password still passes and is left
        /// to the authentication call to reject.
        /// </summary>
        private bool LoginCanExecute(object param)
        {
            if (String.IsNullOrEmpty(Username))
            {
                return false;
            }

            return true;

        }

        /// <summary>
        /// The command parameter must be the RadPasswordBox itself, because the password is read
        /// from its SecurePassword. Any other parameter type throws InvalidCastException.
        /// </summary>
        private void LoginExecuted(object param)
        {
            //Check to see if the Login command can Execute, if not return.
            if (!LoginCanExecute(param))
            {
                return;
            }

            //Cast param to a wpfPasswordBox to get its securePassword string
            ProtectedString password = ProtectedString.FromSecureString(((RadPasswordBox)param).SecurePassword);

            attemptLogin(password);


        }

        /// <summary>
        /// Looks up the user, rejects inactive users and Approvers, then checks the password. On
        /// success it publishes the user as authenticated and closes the view. Every failure shows
        /// the same incorrect-username-or-password message, so the dialog never tells the user
        /// which check failed.
        /// </summary>
        private void attemptLogin(ProtectedString password)
        {
            // DataLoaded is cleared before the lookup, so the user's status and role are read
            // fresh rather than taken from earlier loaded data.
            ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<IUsersService>().DataLoaded = false;
            //Get user by username
            var user = ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<IUsersService>().GetUserByUsername(mSystem.ID, Username);


            bool goodUser = true;

            //Check if user found in the database
            if (user == null)
            {
                MessageDialogManager.ShowInformation(LanguageManager[MessageResourceKeys.InformationIncorrectUsernamePassword]);
                return;
            }

            //Check that user is active and not disabled
            if (user.Status != Types.User.UserStatus.Active)
            {
                goodUser = false;
            }

            //Check that the user role is not an Approver
            if (user.Role == Types.User.UserRole.Approver)
            {
                goodUser = false;
            }

            //Check if user is good, i.e., is active and not an Approver
            if (!goodUser)
            {
                MessageDialogManager.ShowInformation(LanguageManager[MessageResourceKeys.InformationIncorrectUsernamePassword]);
                return;
            }

            //Authenticate user with database
            bool authenticated = ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<IUsersTransceiver>().AuthenticateUserPassword(user, password);

            if (!authenticated)
            {
                MessageDialogManager.ShowInformation(LanguageManager[MessageResourceKeys.InformationIncorrectUsernamePassword]);
                return;

            }

            // The result parameter must be added before the view closes, so the code that opened
            // this view can read it once the view is gone.
            ParameterManager.AddParameter(new AuthenticationCredentialsResultParameter(user, UserAuthenticationResult.Authenticated));

            //Set the loginWindow which is this window
            ElvoTor.Context.ProgramContext.Current.UI.LoginWindow = Window;

            CloseViewCommand.Execute(CloseViewCommandParams);
        }
        #endregion
    }
}
