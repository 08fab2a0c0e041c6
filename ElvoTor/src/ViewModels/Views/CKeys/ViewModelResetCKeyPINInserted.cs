/*
 * Shows the PIN produced by a reset, read from a ResetCKeyPINInsertedParameter, inside a localized
 * message and lets the user copy that PIN to the clipboard. The constructor reads the parameter
 * and builds the text, and DeferredConstructor then wires the copy command.
 */
using ElvoTor.Context;
using ElvoTor.Managers.Logs;
using ElvoTor.Managers.Messages;
using ElvoTor.Managers.Parameters;
using ElvoTor.Managers.Views;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.Security;
using ElvoTor.ViewModels.Bases;
using System.Windows;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.CKeys
{
    public class ViewModelResetCKeyPINInserted : ViewModelBase
    {
        private string _pinText;
        /// <summary>
        /// Kept as a ProtectedString so that copying uses the PIN itself rather than extracting it
        /// from the formatted PINText.
        /// </summary>
        private ProtectedString _pin;
        private ICommand _copyClipboardCommand;

        public ViewModelResetCKeyPINInserted()
        {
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

        public string PINText
        {
            get { return _pinText; }
            set
            {
                _pinText = value;
                Changed(@"PINText");
            }
        }

        public ICommand CopyClipboardCommand
        {
            get { return _copyClipboardCommand; }
            set { _copyClipboardCommand = value; }
        }


        private void InitializeCommands()
        {
            CloseViewCommandParams = new Managers.Views.Commands.CommandsParameters.CloseViewCommandParams(ViewID);
            CopyClipboardCommand = new RelayCommand(OnCopyClipboard, null);
        }

        /// <summary>
        /// Relies on AssignParams having set _pin. The decoded PIN is put on the system clipboard
        /// as plain text, and then a confirmation message is shown.
        /// </summary>
        private void OnCopyClipboard(object data)
        {
            Clipboard.SetText(_pin.GetData());
            MessageDialogManager.ShowInformation(LanguageManager[@"Message_InformationClipboardCopy"]);
        }

        private void AssignParams()
        {
            if (ParameterManager.ExistsParameter<Parameters.CKey.ResetCKeyPINInsertedParameter>())
            {
                var param = ParameterManager.GetParameter<Parameters.CKey.ResetCKeyPINInsertedParameter>();
                _pin = param.PIN;

                // The localized template receives the key marking as argument 0 and the plain PIN
                // as argument 1. PINText stays null when no parameter is registered.
                PINText = string.Format(LanguageManager[@"UserControlResetPINInsertedPINDescriptionText"], param.CKeyMarking, param.PIN.GetData());
            }
        }

        private void LoadView()
        {
            CloseVisible = true;
        }
    }
}
