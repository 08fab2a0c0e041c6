using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Controls;
using ElvoTor.ViewModels.Bases;
using ElvoTor.Managers;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Parameters.Authentication;
using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Utils;
using ElvoTor.Utils.Commands;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Utils.Security;
using ElvoTor.Context;


namespace ElvoTor.ViewModels.Views.PIN
{
    /// <summary>
    /// PIN entry for signing in with a key. On accept it hands the typed PIN back through an
    /// AuthenticationResultParameter; the PIN is not checked here.
    /// </summary>
    public class ViewModelLogin : ViewModelBase
    {

        #region Private Variables

        private CLIQAPIElementIdentity mCKeyToLoginIdentity;

        private String mMKSAndProject;

        private String mUserName;

        private String mCKeyMarking;

        private int mPINLength;

        private String mPINWatermark;

        private String mTitle;

        private ICommand mAcceptPIN;

        private ICommand mForgotPIN;

        #endregion

        #region Constructors

        /// <summary>
        /// The default class constructor
        /// </summary>
        public ViewModelLogin()
        {

        }

        /// <summary>
        /// The order matters because initializeParameters sets PINLength, which AcceptPINCanExecute
        /// compares against. Until then PINLength is 0, and every non-empty PIN fails the check.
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
        /// Gets or sets the username
        /// </summary>
        public String UserName
        {
            get
            {
                return mUserName;
            }
            set
            {
                mUserName = value;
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
        /// Gets or sets the CKeyMarking
        /// </summary>
        public String CKeyMarking
        {
            get
            {
                return mCKeyMarking;
            }
            set
            {
                mCKeyMarking = value;
            }
        }

        /// <summary>
        /// Gets or sets the PINLength
        /// </summary>
        public int PINLength
        {
            get
            {
                return mPINLength;
            }
            set
            {
                mPINLength = value;
            }
        }

        /// <summary>
        /// Gets or sets the PINWatermark
        /// </summary>
        public String PINWatermark
        {
            get
            {
                return mPINWatermark;
            }
            set
            {
                mPINWatermark = value;
            }
        }

        /// <summary>
        /// Gets or sets the title of the window
        /// </summary>
        public String Title
        {
            get
            {
                return mTitle;
            }
            set
            {
                mTitle = value;
            }
        }

        /// <summary>
        /// Handles the logic for accepting the PIN
        /// </summary>
        public ICommand AcceptPINCommand
        {
            get
            {
                return mAcceptPIN;
            }
            set
            {
                mAcceptPIN = value;
            }
        }

        /// <summary>
        /// Handles the logic for showing the reset PIN view for the key
        /// </summary>
        public ICommand ForgotPINCommand
        {
            get
            {
                return mForgotPIN;
            }
            set
            {
                mForgotPIN = value;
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
            //Get showLogin parameter to get the CKeyIdentity, username, and MKS
            ShowLoginViewParameter showLoginParameter = ParameterManager.GetParameter<ShowLoginViewParameter>();
            // The key identity is kept only so that ForgotPIN can open the reset view for this
            // key.
            mCKeyToLoginIdentity = showLoginParameter.CKeyIdentity;

            UserName = showLoginParameter.UserName;
            MKSAndProject = showLoginParameter.SystemNumber;

            // PINs are exactly six characters. AcceptPINCanExecute rejects anything shorter or
            // longer, for example five or seven digits.
            PINLength = 6;
            PINWatermark = LanguageManager[MessageResourceKeys.PINWatermark];
            Title = LanguageManager[MessageResourceKeys.PINViewTitle];

            // If the parameter carries no marking, a localized default label is shown instead. An
            // empty string is not null, so it is kept and shown as an empty marking.
            if(showLoginParameter.CKeyMark != null)
            {
                CKeyMarking = showLoginParameter.CKeyMark;
            }
            else
            {
                CKeyMarking = LanguageManager[MessageResourceKeys.PINCKeyMarking];
            }
        }
       
        private void registerURICommand()
        {
            CloseViewCommandParams = new CloseViewCommandParams(ViewID);

            AcceptPINCommand = new RelayCommand(AcceptPINExecute, AcceptPINCanExecute);
            ForgotPINCommand = new RelayCommand(ForgotPINExecute, null);
        }

        /// <summary>
        /// This runs each time WPF re-queries the command. Each call copies the whole PIN out of
        /// the SecureString, and a parameter that is not a RadPasswordBox throws
        /// InvalidCastException.
        /// </summary>
        private bool AcceptPINCanExecute(object param)
        {
            if (param == null)
                return false;
            //Cast param to a wpfPasswordBox to get its securePassword string
            ProtectedString password = ProtectedString.FromSecureString(((RadPasswordBox)param).SecurePassword);

            if (String.IsNullOrEmpty(password.GetData()))
            {
                return false;
            }

            // The length is counted in UTF-16 characters, not in digits. Non-digit input of the
            // right length still passes.
            if (password.GetData().Length != PINLength)
            {
                return false;
            }

            return true;

        }

        private void AcceptPINExecute(object param)
        {
            //Check to see if the AcceptPIN command can Execute, if not return.
            if (!AcceptPINCanExecute(param))
            {
                return;
            }

            //Cast param to a wpfPasswordBox to get its securePassword string
            ProtectedString password = ProtectedString.FromSecureString(((RadPasswordBox)param).SecurePassword);

            // The result carries only the PIN, not the key or the user, so the receiver has to
            // pair it with the key it asked about.
            ParameterManager.AddParameter(new AuthenticationResultParameter(password));

            //Set the loginWindow which is this window
            ElvoTor.Context.ProgramContext.Current.UI.LoginWindow = Window;

            CloseViewCommand.Execute(CloseViewCommandParams);
        }

        /// <summary>
        /// Opens the reset view for the system key port, using the identity given at startup. The
        /// boolean result is ignored, so this view stays open and unchanged whatever the reset
        /// does.
        /// </summary>
        private void ForgotPINExecute(object param)
        {
            var actions = ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ICKeyActions>();

            bool errorFree = actions.ShowResetPIN(CLIQAPIPDPort.SystemKey, mCKeyToLoginIdentity, false);
        }
        #endregion
    }
}
