using System;
using ElvoTor.Types.Jobs;

namespace ElvoTor.RemoteController.DataModel
{
    /// <summary>
    /// A job as exchanged with the remote controller: the job and key identity sent with it, and
    /// the status, time and result data the controller reports back.
    /// </summary>
    public class ControllerJob
    {
        public ControllerJob()
        {
        }

        public ControllerJob(int idJob, JobType jobType, byte aaCode, string mks, byte fCode, int gr, int uid, string extraData, ControllerJobStatus status, string linkedJobs, DateTime executedDateTime, bool hasAuditTrails, string resultData, string remoteCommandData, string name)
        {
            IDJob = idJob;
            JobType = jobType;
            AACode = aaCode;
            MKS = mks;
            FCode = fCode;
            GR = gr;
            UID = uid;
            ExtraData = extraData;
            Status = status;
            LinkedJobs = linkedJobs;
            ExecutedDateTime = executedDateTime;
            HasAuditTrails = hasAuditTrails;
            ResultData = resultData;
            RemoteCommandData = remoteCommandData;
            Name = name;
        }

        public int IDJob { get; set; }

        public JobType JobType { get; set; }

        public JobReason JobReason { get; set; }

        public byte AACode { get; set; }

        public string MKS { get; set; }

        public byte FCode { get; set; }

        public int GR { get; set; }

        public int UID { get; set; }

        public string ExtraData { get; set; }

        public ControllerJobStatus Status { get; set; }

        public string LinkedJobs { get; set; }

        public DateTime ExecutedDateTime { get; set; }

        public bool HasAuditTrails { get; set; }

        public string ResultData { get; set; }

        public string RemoteCommandData { get; set; }

        public string Name { get; set; }
    }
}
