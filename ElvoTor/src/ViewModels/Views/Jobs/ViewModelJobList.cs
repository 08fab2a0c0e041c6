using ElvoTor.Actions.Interfaces;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.Messages.Jobs;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.Jobs
{
    /// <summary>
    /// Job list of the current system: cylinder jobs, dynamic key jobs and the jobs of the list of
    /// tasks (LOT). The cylinder jobs go to and come back from the C-Key in the system key port,
    /// the dynamic key jobs go to the controller; the lists are read again whenever a job action
    /// asks for it.
    /// </summary>
    public class ViewModelJobList : ViewModelBase
    {
        private ObservableCollection<Job> _CylinderJobs;
        public ObservableCollection<Job> CylinderJobs
        {
            get => _CylinderJobs;
            private set
            {
                _CylinderJobs = value;
                Changed(nameof(CylinderJobs));
            }
        }

        private ObservableCollection<Job> _DynamicKeyJobs;
        public ObservableCollection<Job> DynamicKeyJobs
        {
            get => _DynamicKeyJobs;
            private set
            {
                _DynamicKeyJobs = value;
                Changed(nameof(DynamicKeyJobs));
            }
        }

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

        public ICommand SendCylinderTasksToCKeyCommand { get; private set; }
        public ICommand ReceiveCylinderTasksFromCKeyCommand { get; private set; }
        public ICommand ReceiveCylinderTasksFromReplacementKeyCommand { get; private set; }
        public ICommand DeleteCylinderJobsCommand { get; private set; }
        public ICommand DeleteKeyJobsCommand { get; private set; }
        public ICommand DeleteLOTJobsCommand { get; private set; }
        public ICommand SendJobsToControllerCommand { get; private set; }

        public override void DeferredConstructor()
        {
            IJobActions jobActions = ServiceLocator.Current.GetService<IJobActions>();
            CylinderJobs = jobActions.GetCylinderJobsBySystem(ProgramContext.Current.System.CurrentSystem.ID);
            DynamicKeyJobs = jobActions.GetDynamicKeyJobsBySystem(ProgramContext.Current.System.CurrentSystem.ID);

            SendCylinderTasksToCKeyCommand = new RelayCommand(o => jobActions.SendCylinderTasksToCKey(CylinderJobs, CLIQAPIPDPort.SystemKey));
            ReceiveCylinderTasksFromCKeyCommand = new RelayCommand(o => jobActions.ReceiveCylinderTasksFromCKey(CLIQAPIPDPort.SystemKey));
            ReceiveCylinderTasksFromReplacementKeyCommand = new RelayCommand(o => jobActions.ReceiveCylinderTasksFromReplacementKey());
            DeleteCylinderJobsCommand = new RelayCommand(o => jobActions.DeleteCylinderJobs(CylinderJobs));
            DeleteKeyJobsCommand = new RelayCommand(o => jobActions.DeleteKeyJobs(DynamicKeyJobs));
            DeleteLOTJobsCommand = new RelayCommand(o => jobActions.DeleteLOTJobs());
            SendJobsToControllerCommand = new RelayCommand(async o => await ServiceLocator.Current.GetService<IControllerActions>().SendJobsToControllerAsync(DynamicKeyJobs));

            MessageManager.Subscribe<RefreshJobListRequestMessage>(OnRefreshJobListRequest, false);
            CloseVisible = true;
        }

        public override void Dispose()
        {
            MessageManager.Unsubscribe<RefreshJobListRequestMessage>(OnRefreshJobListRequest);
            base.Dispose();
        }

        /// <summary>
        /// Reads the LOT jobs once the view has rendered.
        /// </summary>
        public void CheckLOTIfNeeded()
        {
            LOTJobs = ServiceLocator.Current.GetService<IJobActions>().GetLOTJobsBySystem(ProgramContext.Current.System.CurrentSystem.ID);
        }

        private void OnRefreshJobListRequest(RefreshJobListRequestMessage message)
        {
            IJobActions jobActions = ServiceLocator.Current.GetService<IJobActions>();
            CylinderJobs = jobActions.GetCylinderJobsBySystem(ProgramContext.Current.System.CurrentSystem.ID);
            DynamicKeyJobs = jobActions.GetDynamicKeyJobsBySystem(ProgramContext.Current.System.CurrentSystem.ID);
            CheckLOTIfNeeded();
        }
    }
}
