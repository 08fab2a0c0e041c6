using ElvoTor.DataModel;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Lockchart;

namespace ElvoTor.UIModel.Cylinders
{
    /// <summary>
    /// A cylinder job in the job list, keyed by cylinder, side and status to find repeats.
    /// </summary>
    public class JobListCylinderItem
    {
        public JobListCylinderItem(Cylinder cylinder, LockchartAccessSide side, JobStatus jobStatus, Job job)
        {
            Cylinder = cylinder;
            Side = side;
            JobStatus = jobStatus;
            Job = job;
        }

        public Cylinder Cylinder { get; private set; }
        public LockchartAccessSide Side { get; private set; }
        public JobStatus JobStatus { get; private set; }
        public Job Job { get; private set; }
    }
}
