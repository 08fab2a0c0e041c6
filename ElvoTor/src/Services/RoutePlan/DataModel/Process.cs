/*
 * A bindable model of a process and its owners, built on ElvoTorBaseModel. Only UniqueProcess
 * raises a change notification, so bindings see updates to it but not to the plain
 * auto-properties.
 */
using ElvoTor.Context;
using ElvoTor.Context.IPCMessages.MessageTypes;
using ElvoTor.DataModel.DataModelTypes;
using ElvoTor.Utils;
using Telerik.Windows.Data;

namespace ElvoTor.Services.RoutePlan.DataModel
{
    public class Process : ElvoTorBaseModel
    {

        #region Public properties

        public string OwnerRoutePlan { get; set; }

        public string OwnerTask { get; set; }

        public string OwnerLoadAndBlockTask { get; set; }

        public string OwnerVisit { get; set; }

        public string OwnerAssembledVisit { get; set; }
      
        public string ProcessName { get; set; }
       
        private bool uniqueProcess;

        public bool UniqueProcess
        {
            set
            {
                // The equality guard means that assigning the current value raises no
                // PropertyChanged event.
                if (uniqueProcess != value)
                {
                    uniqueProcess = value;
                    OnPropertyChanged("UniqueProcess");
                }
            }
            get { return uniqueProcess; }
        }

        #endregion
    }
}
