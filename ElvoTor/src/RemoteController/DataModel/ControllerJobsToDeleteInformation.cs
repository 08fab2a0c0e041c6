using System.Collections.Generic;

namespace ElvoTor.RemoteController.DataModel
{
    /// <summary>
    /// IDs of the jobs the remote controller must delete.
    /// </summary>
    public class ControllerJobsToDeleteInformation
    {
        public ControllerJobsToDeleteInformation(List<int> jobIDs)
        {
            JobIDs = jobIDs;
        }

        public List<int> JobIDs { get; set; }
    }
}
