/*
 * Collects a PUK and a new PIN (entered twice), checks their lengths, that the two PINs match and
 * that the new PIN uses allowed characters, then leaves them in a ResetCKeyPINParameter and closes
 * the change-password window. The constructor pre-fills the fields from a ResetCKeyPINParameter
 * when one is already registered. DeferredConstructor then builds the commands. CanResetPINMethod
 * gates the reset command, and OnResetPIN reads the secret values from the password boxes passed
 * as the command parameter.
 */
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.Managers.Logs;
using ElvoTor.Managers.Messages;
using ElvoTor.Managers.Parameters;
using ElvoTor.Managers.Views;
using ElvoTor.Parameters.CKey;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.Security;
using ElvoTor.ViewModels.Bases;
using Telerik.Windows.Controls;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.CKeys
{
    public class ViewModelResetCKeyPIN : ViewModelBase
    {
        private string _pUK;
        private string _newPIN;
        private string _confirmedPIN;
        private CKey _ckey;

        private ICommand _cmdResetPIN;

        public ViewModelResetCKeyPIN()
        {
            // Runs in the constructor, before DeferredConstructor has created any command. The
            // fields are filled only when a ResetCKeyPINParameter already exists, so otherwise all
            // three stay null and the reset stays disabled.
            AssignParams();
        }

        public override void DeferredConstructor()
        {
            InitializeCommands();
            LoadView();
        }

        public override void Dispose()
        {
        }

        public CKey CKey
        {
            get { return _ckey; }
            set { _ckey = value; }
        }

        public string PUK
        {
            get { return _pUK; }
            set
            {
                _pUK = value;
                Changed(@"PUK");
                Changed(@"CanResetPIN");
            }
        }

        public string NewPIN
        {
            get { return _newPIN; }
            set
            {
                _newPIN = value;
                Changed(@"NewPIN");
                Changed(@"CanResetPIN");
            }
        }

        public string ConfirmedPIN
        {
            get { return _confirmedPIN; }
            set
            {
                _confirmedPIN = value;
                Changed(@"ConfirmedPIN");
                Changed(@"CanResetPIN");
            }
        }

        public ICommand CmdResetPIN
        {
            get { return _cmdResetPIN; }
            set { _cmdResetPIN = value; }
        }

        /// <summary>
        /// Each of the PUK, NewPIN and ConfirmedPIN setters raises a change for this property, so a
        /// bound view re-reads it after every edit.
        /// </summary>
        public bool CanResetPIN
        {
            get { return CanResetPINMethod(null); }
        }

        private void InitializeCommands()
        {
            CloseViewCommandParams = new Managers.Views.Commands.CommandsParameters.CloseViewCommandParams(ViewID);
            CmdResetPIN = new RelayCommand(OnResetPIN, CanResetPINMethod);
        }

        private void LoadView()
        {
            CloseVisible = true;
        }

        private void AssignParams()
        {
            if (ParameterManager.ExistsParameter<ResetCKeyPINParameter>())
            {
                var param = ParameterManager.GetParameter<ResetCKeyPINParameter>();
               
                PUK = param.PUK.GetData();
                NewPIN = param.NewPIN.GetData();
                ConfirmedPIN = param.ConfirmedPIN.GetData();
            }
        }

        /// <summary>
        /// Only presence and length are checked here: the PUK must be exactly 12 characters and
        /// both PIN fields exactly 6. For example, a 5-digit NewPIN returns false. Matching and
        /// character content are checked later in OnResetPIN, and the data argument is not used.
        /// </summary>
        private bool CanResetPINMethod(object data)
        {
            if(string.IsNullOrEmpty(PUK))
            {
                return false;
            }

            if(PUK.Length != 12)
            {
                return false;
            }

            if (string.IsNullOrEmpty(NewPIN))
            {
                return false;
            }

            if (NewPIN.Length != 6)
            {
                return false;
            }

            if (string.IsNullOrEmpty(ConfirmedPIN))
            {
                return false;
            }

            if (ConfirmedPIN.Length != 6)
            {
                return false;
            }

            return true;
        }

        private void OnResetPIN(object data)
        {
            if (!CanResetPINMethod(data))
            {
                return;
            }

            // The command parameter must be an object array holding three RadPasswordBox controls
            // in the order PUK, new PIN, confirmed PIN. The values sent on come from their
            // SecurePassword, not from the bound string properties.
            var passwordValues = (object[])data;
            var puk = ProtectedString.FromSecureString(((RadPasswordBox)passwordValues[0]).SecurePassword);
            var newPIN = ProtectedString.FromSecureString(((RadPasswordBox)passwordValues[1]).SecurePassword);
            var confirmedPIN = ProtectedString.FromSecureString(((RadPasswordBox)passwordValues[2]).SecurePassword);

            // Compares the decoded plain strings. On a mismatch an error is shown and the window
            // stays open.
            if(newPIN.GetData() != confirmedPIN.GetData())
            {
                MessageDialogManager.ShowError(LanguageManager[@"WindowChangePassword_ErrorResultadoIncorrecto"]);
                return;
            }

            // Only the new PIN is checked for allowed characters; the PUK is passed on without
            // this check.
            var pinAllowedCharacters = new CLIQ.CLIQObjects.PINPUKAllowedCharacters();
            
            if (!pinAllowedCharacters.IsValidPINorPUK(newPIN))
            {
                MessageDialogManager.ShowError(LanguageManager[@"Error_PinPukContainsNotAllowedCharacters"]);
                return;

            }

            // The result is left in the parameter manager rather than returned, and the window is
            // closed by the fixed name WindowChangePassword instead of by ViewID.
            ParameterManager.AddParameter(new ResetCKeyPINParameter(CKey, puk, newPIN, confirmedPIN));
            ViewManager.CloseView(@"WindowChangePassword");
        }
    }
}
