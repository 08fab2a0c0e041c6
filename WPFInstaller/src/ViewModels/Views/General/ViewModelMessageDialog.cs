/*
 * Backs a message dialog view. DeferredConstructor wires the commands, then reads the dialog's
 * type, text and buttons from a ShowMessageDialogParameter keyed by this view's ViewID and exposes
 * them as read-only properties. Choosing a button or closing the window stores a
 * MessageDialogResultParameter under the same ViewID and then closes the view. The caller can then
 * read which button was chosen. ViewID must already hold this view's id when DeferredConstructor
 * runs, because every command and lookup uses it.
 */
using WPFInstaller.Managers.MessageDialogs.DataModel;
using WPFInstaller.Managers.MessageDialogs.Parameters;
using WPFInstaller.Managers.MessageDialogs.Types;
using WPFInstaller.Utils.Commands;
using WPFInstaller.ViewModels.Bases;

namespace WPFInstaller.ViewModels.Views.General
{
    public class ViewModelMessageDialog: ViewModelBase
    {
        /// <summary>
        /// Commands
        /// </summary>
        public System.Windows.Input.ICommand DialogResultCommand { get; set; }

        public ViewModelMessageDialog() { }

        public override void DeferredConstructor()
        {
            DialogResultCommand = new RelayCommand((dialogResult) => { DialogResult_Execute(dialogResult); });
            CloseViewCommandParams = new Managers.Views.Commands.CommandsParameters.CloseViewCommandParams(ViewID);
            CloseViewCommand = new RelayCommand((p) => { CloseView_Execute(p); });

            // Commands are created first, then the parameters are read, so the dialog properties
            // are filled before any binding reads them.
            _obtainParameters();
            _establishViewAsCloseable();
        }

        private void DialogResult_Execute(object dialogResult)
        {
            // The command parameter must be a MessageDialogButtonType, or the cast throws. The
            // result is stored before CloseView, so it is in place by the time the view goes away.
            ParameterManager.AddParameter(new MessageDialogResultParameter(ViewID, (MessageDialogButtonType)dialogResult));
            ViewManager.CloseView(ViewID);
        }

        private void CloseView_Execute(object args)
        {
            // Closing without a button still stores a result, reported as Closed, so a result
            // exists for this ViewID on both close paths.
            ParameterManager.AddParameter(new MessageDialogResultParameter(ViewID, MessageDialogButtonType.Closed));
            ViewManager.CloseView(ViewID);
        }

        /// <summary>
        /// DialogType, DialogText and DialogButtons have no setters and raise no change notice;
        /// their values are fixed once _obtainParameters has run.
        /// </summary>
        public MessageDialogType DialogType
        {
            get
            {
                return _dialogType;
            }
        }

        public string DialogText
        {
            get
            {
                return _dialogText;
            }
        }

        public MessageDialogButtons DialogButtons
        {
            get
            {
                return _dialogButtons;
            }
        }

        private void _obtainParameters()
        {
            var parameter = ParameterManager.GetParameter<ShowMessageDialogParameter>(ViewID);
            _dialogType = parameter.DialogType;
            _dialogText = parameter.DialogText;
            _dialogButtons = parameter.Buttons;
        }

        private void _establishViewAsCloseable()
        {
            CloseVisible = true;
        }

        #region Private Members

        private MessageDialogType _dialogType;
        private string _dialogText;
        private MessageDialogButtons _dialogButtons;

        #endregion
    }
}
