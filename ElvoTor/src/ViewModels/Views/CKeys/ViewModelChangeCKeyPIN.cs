/*
 * Collects a current, a new and a confirmed PIN for a CKey in a dialog, checks them, and returns
 * them to the caller through ParameterManager. The constructor prefills the text fields from any
 * ChangeCKeyPINParameter that is already registered; DeferredConstructor then sets up the command
 * and the close button. The command enables only when all three bound strings are non-empty. It
 * reads the actual PINs from three password boxes passed as its parameter, checks that the new and
 * confirmed PINs match and contain only allowed characters, registers a new parameter and closes
 * the view.
 */
using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.Commands;
using ElvoTor.DataModel;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Parameters.CKey;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.Security;
using ElvoTor.ViewModels.Bases;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.CKeys
{
    public class ViewModelChangeCKeyPIN : ViewModelBase
    {
        #region fields
        private string m_OldPIN;
        private string m_NewPIN;
        private string m_ConfirmedPIN;

        private CKey m_Ckey;

        private ICommand m_CmdChangePIN;
        #endregion fields

        #region constructor
        public ViewModelChangeCKeyPIN()
        {
            // Runs before DeferredConstructor, so any prefilled PINs are in place before the
            // command exists.
            InitializeViewModel();
        }
        #endregion constructor

        #region properties
        public override void DeferredConstructor()
        {
            InitializeCommands();
            InitializeViewProperties();
        }

        public override void Dispose()
        {
            
        }

        public CKey CKey
        {
            get
            {
                return m_Ckey;
            }
            set
            {
                m_Ckey = value;
            }
        }
        public string OldPIN
        {
            get
            {
                return m_OldPIN;
            }
            set
            {
                m_OldPIN = value;
                Changed(() => OldPIN);
                // Each PIN setter also raises CanChangePIN, because that value is computed from
                // all three fields and has no backing field of its own.
                Changed(() => CanChangePIN);
            }
        }
        public string NewPIN
        {
            get
            {
                return m_NewPIN;
            }
            set
            {
                m_NewPIN = value;
                Changed(() => NewPIN);
                Changed(() => CanChangePIN);
            }
        }
        public string ConfirmedPIN
        {
            get
            {
                return m_ConfirmedPIN;
            }
            set
            {
                m_ConfirmedPIN = value;
                Changed(() => ConfirmedPIN);
                Changed(() => CanChangePIN);
            }
        }
        public ICommand CmdChangePIN
        {
            get
            {
                return m_CmdChangePIN;
            }
            set
            {
                m_CmdChangePIN = value;
            }
        }
        public bool CanChangePIN
        {
            get
            {
                return CanChangePINMethod(null);
            }
        }
        #endregion properties

        #region initialization
        private void InitializeCommands()
        {
            CloseViewCommandParams = new CloseViewCommandParams(ViewID);

            CmdChangePIN = new RelayCommand(ChangeChangePIN, CanChangePINMethod);
        }

        private void InitializeViewModel()
        {
            // A missing parameter leaves all three fields null, so CanChangePIN starts out false.
            if (ParameterManager.ExistsParameter<ChangeCKeyPINParameter>())
            {
                ChangeCKeyPINParameter paramChangeCKeyPIN;
                paramChangeCKeyPIN = ParameterManager.GetParameter<ChangeCKeyPINParameter>();

                this.OldPIN = paramChangeCKeyPIN.CurrentPIN.GetData();
                this.NewPIN = paramChangeCKeyPIN.NewPIN.GetData();
                this.ConfirmedPIN = paramChangeCKeyPIN.ConfirmedPIN.GetData();
            }
        }
        private void InitializeViewProperties()
        {
            CloseVisible = true;
        }
        #endregion initialization

        #region states
        /// <summary>
        /// The parameter is ignored; only the three bound strings are checked for null or empty,
        /// not length, content or whether they match.
        /// </summary>
        private bool CanChangePINMethod(object parameter)
        {
            if (string.IsNullOrEmpty(this.OldPIN))
            {
                return false;
            }
            if (string.IsNullOrEmpty(this.NewPIN))
            {
                return false;
            }
            if (string.IsNullOrEmpty(this.ConfirmedPIN))
            {
                return false;
            }

            return true;
        }
        #endregion states

        #region commands
        private void ChangeChangePIN(object parameter)
        {
            if (!CanChangePINMethod(parameter))
            {
                return;
            }

            // The command parameter must be an object array holding three RadPasswordBox controls
            // in this order: current, new, confirmed; anything else makes these casts throw.
            object[] arguments = (object[])parameter;

            ProtectedString currentPIN = ProtectedString.FromSecureString(((Telerik.Windows.Controls.RadPasswordBox)arguments[0]).SecurePassword);
            ProtectedString newPIN = ProtectedString.FromSecureString(((Telerik.Windows.Controls.RadPasswordBox)arguments[1]).SecurePassword);
            ProtectedString confirmedPIN = ProtectedString.FromSecureString(((Telerik.Windows.Controls.RadPasswordBox)arguments[2]).SecurePassword);
            
            // The match is checked before the character check, so a mismatch reports only the
            // mismatch error.
            if (newPIN.GetData() != confirmedPIN.GetData())
            {
                MessageDialogManager.ShowError(LanguageManager[FromTo.ToReplacePasswordErrorPasswordsDoNotCoincide]);
                return;
            }

            PINPUKAllowedCharacters pinPUKAllowedCharacters = new PINPUKAllowedCharacters();

            // Only the new PIN is checked; the confirmed PIN already equals it, and the current
            // PIN is not checked.
            if (!pinPUKAllowedCharacters.IsValidPINorPUK(newPIN))
            {
                MessageDialogManager.ShowError(LanguageManager[FromTo.ToReplaceNotAllowedInvalidPasswordCharacterError]);
                return;
            }

            // The result goes back only as a parameter; nothing is written to the CKey here, and
            // the view then closes.
            ParameterManager.AddParameter(new ChangeCKeyPINParameter(CKey, currentPIN, newPIN, confirmedPIN));
            
            ViewManager.CloseView(ViewNamesConstants.ChangeCKeyPINView);
        }
        #endregion commands
    }
}
