using ElvoTor.Parameters.Lockchart;
using ElvoTor.Utils.Commands;
using ElvoTor.ViewModels.Bases;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.Lockchart
{
    /// <summary>
    /// Model of the lockchart report settings window: the range of the lockchart to report.
    /// </summary>
    public class ViewModelLockchartReportSettings : ViewModelBase
    {
        public ViewModelLockchartReportSettings()
        {
        }

        public int FirstVertical { get; set; }
        public int FirstHorizontal { get; set; }
        public int LastVertical { get; set; }
        public int LastHorizontal { get; set; }

        public ICommand GenerateReportCommand { get; private set; }

        public override void DeferredConstructor()
        {
            CloseVisible = true;
            CloseViewCommandParams = new Managers.Views.Commands.CommandsParameters.CloseViewCommandParams(ViewID, false);
            GenerateReportCommand = new RelayCommand(OnGenerateReportCommand);
            // The range starts as the lockchart's selection, which the lockchart leaves before
            // opening this dialog.
            if (ParameterManager.ExistsParameter<LockchartReportSelectionParameter>())
            {
                var selection = ParameterManager.GetParameter<LockchartReportSelectionParameter>();
                FirstVertical = selection.FirstVertical;
                FirstHorizontal = selection.FirstHorizontal;
                LastVertical = selection.LastVertical;
                LastHorizontal = selection.LastHorizontal;
            }
        }

        /// <summary>
        /// Leaves the chosen range for the caller, which then generates the report, and closes
        /// the dialog.
        /// </summary>
        private void OnGenerateReportCommand(object parameter)
        {
            ParameterManager.AddParameter(new LockchartReportResultParameter(FirstVertical, FirstHorizontal, LastVertical, LastHorizontal));
            this.CloseViewCommand.Execute(CloseViewCommandParams);
        }
    }
}
