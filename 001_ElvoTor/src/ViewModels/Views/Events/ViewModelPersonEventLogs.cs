using ElvoTor.Parameters.Events;
using ElvoTor.ViewModels.Bases;

namespace ElvoTor.ViewModels.Views.Events
{
    /// <summary>
    /// Event log of the element given in a ShowEventLogsParameter.
    /// </summary>
    public class ViewModelPersonEventLogs : ViewModelBase
    {
        public object Element { get; private set; }

        public override void DeferredConstructor()
        {
            if (ParameterManager.ExistsParameter<ShowEventLogsParameter>())
            {
                Element = ParameterManager.GetParameter<ShowEventLogsParameter>().Element;
            }
            CloseVisible = true;
        }
    }
}
