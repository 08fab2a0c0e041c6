/*
 * Closes a registered view named by a CloseViewCommandParams argument, first asking for
 * confirmation when that argument requests the unsaved-changes prompt.
 */
using ElvoTor.CustomControls.Windows;
using ElvoTor.Managers.MessageDialogs.Types;
using ElvoTor.Managers.Views.Commands.Base;
using ElvoTor.Managers.Views.Commands.CommandsParameters;

namespace ElvoTor.Managers.Views.Commands
{
    public class CloseViewCommand : CmdBase
    {
        #region Constructor
        public CloseViewCommand() : base()
        {
            _CanExecuteMethod = CanExecuteObject;
            _ExecuteMethod = ExecuteObject;
        }


        #endregion Constructor

        private bool CanExecuteObject(object parameter)
        {
            if (parameter == null)
                return false;

            return true;
        }

        private void ExecuteObject(object parameter)
        {
            // Execute can be called without a prior CanExecute check, so the null guard is
            // repeated before the cast; a non-null argument of another type makes the cast throw.
            if (!CanExecuteObject(parameter))
                return;

            var CommandParameter = (CloseViewCommandParams)parameter;

            if (CommandParameter.ShowUnsavedInfoMessage)
            {
                // Only OK closes the view; any other answer leaves it open.
                if (MessageDialogManager.ShowQuestion_Cancel_OK(LanguageManager["UnsavedChangesInView"]) == MessageDialogButtonType.OK)
                {
                    ViewManager.CloseView(CommandParameter.ViewName);
                }
            }
            else
            {
                ViewManager.CloseView(CommandParameter.ViewName);
            }
        }

    }
}
