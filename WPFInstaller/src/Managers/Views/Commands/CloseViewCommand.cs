/*
 * Command that closes a named view through the view manager, optionally asking the user to confirm
 * first. It expects a CloseViewCommandParams as its parameter, and a null parameter disables it.
 */
using WPFInstaller.Managers.MessageDialogs.Types;
using WPFInstaller.Managers.Views.Commands.Base;
using WPFInstaller.Managers.Views.Commands.CommandsParameters;

namespace WPFInstaller.Managers.Views.Commands
{
    public class CloseViewCommand : CmdBase
    {
        #region Constructors

        public CloseViewCommand() : base()
        {
            _CanExecuteMethod = CanExecuteMethod;
            _ExecuteMethod = ExecuteMethod;
        }

        #endregion

        #region Private Methods

        private bool CanExecuteMethod(object param)
        {
            if (param == null) return false;
            return true;
        }

        private void ExecuteMethod(object param)
        {
            // Execute can be called without a prior CanExecute check, so the null guard is
            // repeated here; any other non-null parameter type fails the cast below.
            if (!CanExecuteMethod(param)) return;
            CloseViewCommandParams cParams = (CloseViewCommandParams)param;

            if (cParams.ShowUnsavedInfoMessage)
            {
                // Confirma que se quiere cerrar el formulario si tiene datos sin guardar.
                if (MessageDialogManager.ShowQuestion_Cancel_OK("Do you want to close the form?") ==
                    MessageDialogButtonType.OK)
                {
                    // Only the OK button closes the view, and Cancel leaves it open.
                    ViewManager.CloseView(cParams.ViewName);
                }
            } else
            {
                ViewManager.CloseView(cParams.ViewName);
            }

        }

        #endregion
    }
}
