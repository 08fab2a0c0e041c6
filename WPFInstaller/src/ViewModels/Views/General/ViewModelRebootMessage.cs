/*
 * Backs a reboot prompt view with two commands: one restarts the machine at once, the other only
 * closes the view. Unlike the message dialog, closing here stores no result parameter.
 */
using WPFInstaller.Utils.Commands;
using WPFInstaller.ViewModels.Bases;
using System.Diagnostics;

namespace WPFInstaller.ViewModels.Views.General
{
    public class ViewModelRebootMessage : ViewModelBase
    {
        /// <summary>
        /// Commands
        /// </summary>
        public System.Windows.Input.ICommand RebootNowCommand { get; set; }

        public ViewModelRebootMessage() { }

        public override void DeferredConstructor()
        {
            RebootNowCommand = new RelayCommand((dialogResult) => { RestartNowCommand_Execute(dialogResult); });
            CloseViewCommandParams = new Managers.Views.Commands.CommandsParameters.CloseViewCommandParams(ViewID);
            CloseViewCommand = new RelayCommand((p) => { CloseView_Execute(p); });

            _establishViewAsCloseable();
        }

        private void RestartNowCommand_Execute(object dialogResult)
        {
            // Runs the Windows shutdown tool with /r (restart) and /t 0 (no delay). The command
            // parameter is ignored and the view is not closed first.
            Process.Start("shutdown", "/r /t 0");
        }

        private void CloseView_Execute(object args)
        {
            ViewManager.CloseView(ViewID);
        }

        private void _establishViewAsCloseable()
        {
            CloseVisible = true;
        }
    }
}
