using System.Collections.Generic;

namespace ElvoTor.RemoteController.DataModel
{
    /// <summary>
    /// Jobs the remote controller executed, read under one transaction ID that the clear call
    /// takes back.
    /// </summary>
    public class ExecutedJobsInformation
    {
        public string TransactionID { get; set; }

        public List<ControllerJob> Jobs { get; set; }
    }
}
