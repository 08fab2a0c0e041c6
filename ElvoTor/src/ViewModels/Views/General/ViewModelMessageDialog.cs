using ElvoTor.Managers.MessageDialogs;
using ElvoTor.Managers.MessageDialogs.DataModel;
using ElvoTor.Managers.MessageDialogs.Parameters;
using ElvoTor.Managers.MessageDialogs.Types;
using ElvoTor.Managers.Parameters;
using ElvoTor.Managers.Views;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Types.Others;
using ElvoTor.Utils.Commands;
using ElvoTor.ViewModels.Bases;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.General
{
    /// <summary>
    /// Dialog view model that reads its type, text, buttons and hidden shortcut from a parameter
    /// keyed by its ViewID, and hands the pressed button back the same way before closing.
    /// </summary>
    public class ViewModelMessageDialog : ViewModelBase
    {
        #region Constructors
        public ViewModelMessageDialog() :
            base()
        { }
        #endregion

        #region Commands

        private ICommand _DialogResultCommand;
        public ICommand DialogResultCommand
        {
            get => _DialogResultCommand;
            set => _DialogResultCommand = value;
        }

        #endregion

        #region Public properties

        private MessageDialogType _DialogType;
        public MessageDialogType DialogType => _DialogType;

        private string _DialogText = "";
        public string DialogText => _DialogText;

        private MessageDialogButtons _DialogButtons;
        public MessageDialogButtons DialogButtons => _DialogButtons;

        private HiddenShortcut _HiddenShortcut;

        #endregion

        #region Constructor functions

        /// <summary>
        /// Order matters: the close command parameters need ViewID, and the parameter lookup needs
        /// ViewID to find this dialog's setup.
        /// </summary>
        public override void DeferredConstructor()
        {
            InitializeCommands();
            GetParameters();
            ShowCloseButton();
        }

        #region Initializing functions

        private void InitializeCommands() 
        {
            DialogResultCommand = new RelayCommand(DialogResultCommand_Executed);
            CloseViewCommandParams = new CloseViewCommandParams(ViewID);
            CloseViewCommand = new RelayCommand(CloseViewCommand_Executed);
        }

        #endregion

        #region Constructor Special functions

        private void GetParameters()
        {
            // The parameter is looked up by this view's ViewID, so the caller must register it
            // under that ID before the view is built.
            var dialogParameter = ParameterManager.GetParameter<ShowMessageDialogParameter>(ViewID);
            _DialogType = dialogParameter.DialogType;
            _DialogText = dialogParameter.DialogText;
            _DialogButtons = dialogParameter.Buttons;
            _HiddenShortcut = dialogParameter.HiddenShortcut;
        }

        /// <summary>
        /// Normally the close button is invisible because there is always a button that closes everything
        /// I enabled the close button, just in case the MessageDialog failed to show somehow, so you could close it
        /// </summary>
        private void ShowCloseButton() 
        {
            CloseVisible = true;
        }

        #endregion

        #endregion

        #region Event functions

        /// <summary>
        /// The command parameter must be a MessageDialogButtonType; any other value makes the cast
        /// throw before a result is stored.
        /// </summary>
        private void DialogResultCommand_Executed(object parameter)
        {
            // The result is stored before closing so the caller can read it once the view is gone.
            ParameterManager.AddParameter(new ElvoTor.Managers.MessageDialogs.Parameters.MessageDialogResultParameter(ViewID, (MessageDialogButtonType)parameter));
            ViewManager.CloseView(ViewID);
        }

        /// <summary>
        /// Closing from the window's close button still yields a result, Closed, so the caller
        /// never waits on a missing one.
        /// </summary>
        private void CloseViewCommand_Executed(object parameter)
        {
            ParameterManager.AddParameter(new ElvoTor.Managers.MessageDialogs.Parameters.MessageDialogResultParameter(ViewID, MessageDialogButtonType.Closed));
            ViewManager.CloseView(ViewID);
        }
        #endregion

        #region Public Functions

        /// <summary>
        /// This shortcut is only for special purpose like Setting DB connection string and calling up support form
        /// These are the shortcut keys:
        ///     Left Ctrl + Right Shift + C + F9 (or P) - Used when the dialog expects the Database connection settings shortcut
        ///     Left Ctrl + Left Alt + Left Shift + Home - Used when the dialog expects the support shortcut
        ///     
        /// These keys are a very unlikely combination of keys to be used as shortcuts, if you need to make any changes, consider this
        /// </summary>
        /// <param name="e">The KeyEventArgs that contains the keyboard keys</param>
        public void ProcessKey(KeyEventArgs e)
        {
            // With no hidden shortcut set, key presses are ignored. Each check returns early, so
            // the result is given only while every key of the combination is held at once.
            switch (_HiddenShortcut)
            {
                case HiddenShortcut.DBConnectionSettings:
                    if(Keyboard.IsKeyDown(Key.LeftCtrl) == false) { return; }
                    if(Keyboard.IsKeyDown(Key.RightShift) == false) { return; }
                    if(Keyboard.IsKeyDown(Key.C) == false) { return; }
                    // Either F9 or P completes this combination.
                    if(Keyboard.IsKeyDown(Key.F9) == false && Keyboard.IsKeyDown(Key.P) == false) { return; }

                    // Hidden is returned like any button press, so the caller tells the shortcut
                    // apart from a normal button by this value alone.
                    ParameterManager.AddParameter(new ElvoTor.Managers.MessageDialogs.Parameters.MessageDialogResultParameter(ViewID, MessageDialogButtonType.Hidden));
                    ViewManager.CloseView(ViewID);
                    break;

                case HiddenShortcut.Support:
                    if(Keyboard.IsKeyDown(Key.LeftCtrl) == false) { return; }
                    if(Keyboard.IsKeyDown(Key.LeftAlt) == false) { return; }
                    if(Keyboard.IsKeyDown(Key.LeftShift) == false) { return; }
                    if(Keyboard.IsKeyDown(Key.Home) == false) { return; }

                    ParameterManager.AddParameter(new ElvoTor.Managers.MessageDialogs.Parameters.MessageDialogResultParameter(ViewID, MessageDialogButtonType.Hidden));
                    ViewManager.CloseView(ViewID);
                    break;

                default:
                    return;
            }

            
        }

        #endregion

    }
}
