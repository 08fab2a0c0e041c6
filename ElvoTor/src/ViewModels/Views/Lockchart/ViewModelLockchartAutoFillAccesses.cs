using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Parameters.Lockchart;
using ElvoTor.ViewModels.Bases;

namespace ElvoTor.ViewModels.Views.Lockchart
{
    /// <summary>
    /// Model of the lockchart auto fill accesses window, set up with the option chosen in the auto
    /// fill type selection.
    /// </summary>
    public class ViewModelLockchartAutoFillAccesses : ViewModelBase
    {
        public ViewModelLockchartAutoFillAccesses()
        {
        }

        public string Subtitle { get; private set; }

        public string Text { get; private set; }

        /// <summary>
        /// The literal direction tag of the option ("Horozonal" or "Left").
        /// </summary>
        public string Direction { get; private set; }

        /// <summary>
        /// The literal type tag of the option ("Accesses" or "CylinderSide").
        /// </summary>
        public string Type { get; private set; }

        public override void DeferredConstructor()
        {
            if (ParameterManager.ExistsParameter<LockchartAutoFillSelectedOptionParameter>())
            {
                LockchartAutoFillSelectedOptionParameter parameter = ParameterManager.GetParameter<LockchartAutoFillSelectedOptionParameter>();
                Subtitle = parameter.Subtitle;
                Text = parameter.Text;
                Direction = parameter.Direction;
                Type = parameter.Type;
            }

            this.CloseViewCommandParams = new CloseViewCommandParams(this.ViewID);
            CloseVisible = true;
        }
    }
}
