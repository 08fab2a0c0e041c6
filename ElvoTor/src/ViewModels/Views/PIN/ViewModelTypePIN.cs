/*
 * Backs a PIN entry dialog whose text and accept command are set up by DeferredConstructor. It
 * reads a ShowTypePINParameter from ParameterManager to fill the display properties, choosing
 * approver or general texts, and shows only the close button. The accept command is enabled only
 * while the bound password box holds exactly PINLength characters. On execute, the PIN is wrapped
 * in an AuthenticationResultParameter and added to ParameterManager before the view is closed.
 */
using System;
using System.Linq;
using System.Windows.Input;
using Telerik.Windows.Controls;
using ElvoTor.ViewModels.Bases;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Parameters.Authentication;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.Security;
using ElvoTor.Context;


namespace ElvoTor.ViewModels.Views.PIN
{
    public class ViewModelTypePIN : ViewModelBase
    {
        #region Private Variables

        private String mSystemNo;

        private bool mIsApproverCKey;

        private String mCKeyMarking;

        private int mPINLength;

        private String mActionTitle;


        private String mPINWatermark;

        private String mCKeyType;

        private ICommand mAcceptPIN;

        #endregion

        #region Constructors

        /// <summary>
        /// The default class constructor
        /// </summary>
        public ViewModelTypePIN()
        {

        }

        /// <summary>
        /// Commands are registered first, which also sets CloseViewCommandParams from ViewID. A
        /// ShowTypePINParameter must already be in ParameterManager, because initializeParameters
        /// dereferences it without a null check.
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

        public String SystemNo
        {
            get
            {
                return mSystemNo;
            }
            set
            {
                mSystemNo = value;
            }
        }

        public bool IsApproverCKey
        {
            get
            {
                return mIsApproverCKey;
            }
            set
            {
                mIsApproverCKey = value;
            }
        }
        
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

        public String ActionTitle
        {
            get
            {
                return mActionTitle;
            }
            set
            {
                mActionTitle = value;
            }
        }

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

        public String CKeyType
        {
            get
            {
                return mCKeyType;
            }
            set
            {
                mCKeyType = value;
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

        #endregion

        #region Private Methods

        /// <summary>
        /// Initialize the parameters from the parameters manager
        /// </summary>
        private void initializeParameters()
        {
            //Get the typePIN parameter from the manager
            ShowTypePINParameter typePINParameter = ParameterManager.GetParameter<ShowTypePINParameter>();

            //Set the parameter fields
            SystemNo = typePINParameter.MKS;

            IsApproverCKey = typePINParameter.IsApproverCkey;

            CKeyMarking = typePINParameter.CKeyMarking;

            CKeyType = typePINParameter.CKeyType;

            // Fixed at six rather than taken from the parameter; AcceptPINCanExecute compares the
            // typed length against this value.
            PINLength = 6;

            // The approver flag picks both the title and the watermark. The general branch uses
            // the shared PINWatermark key instead of a type-PIN specific one.
            if (IsApproverCKey)
            {
                ActionTitle = LanguageManager[Managers.MessageResourceKeys.TypePINApproverActionTitle];
                PINWatermark = LanguageManager[Managers.MessageResourceKeys.TypePINApproverWatermark];
            }

            else
            {
                ActionTitle = LanguageManager[Managers.MessageResourceKeys.TypePINGeneralActionTitle];
                PINWatermark = LanguageManager[Managers.MessageResourceKeys.PINWatermark];
            }
        }

        /// <summary>
        /// Setups the window button visibility for the view
        /// </summary>
        private void setupWindowButtonVisibility()
        {
            //Setup Visibility of window buttons
            CloseVisible = true;
        }
        
        /// <summary>
        /// The close parameters carry this view's ViewID, so the later CloseViewCommand call closes
        /// this dialog.
        /// </summary>
        private void registerURICommand()
        {
            CloseViewCommandParams = new CloseViewCommandParams(ViewID);

            AcceptPINCommand = new RelayCommand(AcceptPINExecute, AcceptPINCanExecute);
        }

        /// <summary>
        /// The command parameter is expected to be the RadPasswordBox itself. A null parameter
        /// disables the command, and any other type throws on the cast below.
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

            // The length must match exactly: "12345" gives 5 ≠ 6 and returns false, while "123456"
            // gives 6 and returns true.
            if (password.GetData().Length != PINLength)
            {
                return false;
            }

            return true;

        }

        /// <summary>
        /// The check is repeated here because Execute can be invoked without CanExecute having been
        /// consulted.
        /// </summary>
        private void AcceptPINExecute(object param)
        {
            //Check to see if the AcceptPIN command can Execute, if not return.
            if (!AcceptPINCanExecute(param))
            {
                return;
            }

            //Cast param to a wpfPasswordBox to get its securePassword string
            ProtectedString password = ProtectedString.FromSecureString(((RadPasswordBox)param).SecurePassword);

            // The PIN goes into ParameterManager before the close command runs, so it is already
            // stored by the time the view closes.
            ParameterManager.AddParameter(new AuthenticationResultParameter(password));

            CloseViewCommand.Execute(CloseViewCommandParams);
        }
        #endregion
    }
}
