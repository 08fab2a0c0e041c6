using ElvoTor.Parameters.Reports;
using ElvoTor.Utils.Commands;
using ElvoTor.ViewModels.Bases;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.Reports
{
    /// <summary>
    /// Asks which sides, electronic and mechanical, an access report covers. Accepting leaves a
    /// ReportOptionsParameter; closing leaves none and no report is made.
    /// </summary>
    public class ViewModelSelectReportOptions : ViewModelBase
    {
        /// <summary>
        /// The element the report is for, when the caller gives one.
        /// </summary>
        public object Element { get; private set; }

        public bool ASideChecked { get; set; } = true;
        public bool BSideChecked { get; set; } = true;
        public bool ASideMechanicalChecked { get; set; } = true;
        public bool BSideMechanicalChecked { get; set; } = true;

        public ICommand AcceptCommand { get; private set; }

        public override void DeferredConstructor()
        {
            if (ParameterManager.ExistsParameter<SetupReportOptionsParameter>())
            {
                Element = ParameterManager.GetParameter<SetupReportOptionsParameter>().Element;
            }
            AcceptCommand = new RelayCommand(ExecuteAcceptCommand, null);
            CloseVisible = true;
        }

        private void ExecuteAcceptCommand(object parameter)
        {
            ParameterManager.AddParameter(new ReportOptionsParameter(ASideChecked, BSideChecked, ASideMechanicalChecked, BSideMechanicalChecked));
            ViewManager.CloseView(ViewID);
        }
    }
}
