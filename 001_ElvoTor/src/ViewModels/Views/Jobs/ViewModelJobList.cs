using ElvoTor.Actions.Interfaces;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;
using System.Collections.ObjectModel;

namespace ElvoTor.ViewModels.Views.Jobs
{
    /// <summary>
    /// Job list of the current system: cylinder jobs, dynamic key jobs and the jobs of the list of
    /// tasks (LOT).
    /// </summary>
    public class ViewModelJobList : ViewModelBase
    {
        public ObservableCollection<Job> CylinderJobs { get; private set; }
        public ObservableCollection<Job> DynamicKeyJobs { get; private set; }

        private ObservableCollection<Job> _LOTJobs;
        public ObservableCollection<Job> LOTJobs
        {
            get => _LOTJobs;
            private set
            {
                _LOTJobs = value;
                Changed(nameof(LOTJobs));
            }
        }

        public override void DeferredConstructor()
        {
            IJobActions jobActions = ServiceLocator.Current.GetService<IJobActions>();
            CylinderJobs = jobActions.GetCylinderJobsBySystem(ProgramContext.Current.System.CurrentSystem.ID);
            DynamicKeyJobs = jobActions.GetDynamicKeyJobsBySystem(ProgramContext.Current.System.CurrentSystem.ID);
            CloseVisible = true;
        }

        /// <summary>
        /// Reads the LOT jobs once the view has rendered.
        /// </summary>
        public void CheckLOTIfNeeded()
        {
            LOTJobs = ServiceLocator.Current.GetService<IJobActions>().GetLOTJobsBySystem(ProgramContext.Current.System.CurrentSystem.ID);
        }
    }
}
