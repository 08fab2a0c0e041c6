/*
 * Reads job rows into Job objects. GenerateFieldIndexes caches fourteen column ordinals by name
 * and must be called before Read. Read fills a new Job inside a ValidationsIgnorer scope: it casts
 * the byte columns to the job, element and lockchart-side enums and copies the id, date and
 * byte-array columns directly. JobKey and LinkedJobs are the only columns read conditionally.
 */
using System;
using System.Text;

namespace ElvoTor.Managers.Database.FieldIndexers
{
    public class JobFieldIndexer : Interfaces.IDatabaseFieldIndexer
    {
        public int IDSystem = -1;
        public int ID = -1;
        public int ElementType = -1;
        public int IDElement = -1;
        public int IDCKey = -1;
        public int Type = -1;
        public int Status = -1;
        public int Reason = -1;
        public int CreationDateTime = -1;
        public int IDAuxElement = -1;
        public int CylinderSide = -1;
        public int ExtraData = -1;
        public int JobKey = -1;
        public int LinkedJobs = -1;

        public JobFieldIndexer()
        {
        }

        #region IDatabaseFieldIndexer implementation

        public bool IsInitialized
        {
            get
            {
                // Only the IDSystem ordinal is tested; it starts at -1 and changes when
                // GenerateFieldIndexes runs.
                return IDSystem != -1;
            }
        }

        public void GenerateFieldIndexes(Interfaces.IDatabaseRows rows)
        {
            IDSystem = rows.GetFieldIndex("IDSystem");
            ID = rows.GetFieldIndex("ID");
            IDElement = rows.GetFieldIndex("IDElement");
            IDCKey = rows.GetFieldIndex("IDCKey");
            Type = rows.GetFieldIndex("Type");
            Status = rows.GetFieldIndex("Status");
            Reason = rows.GetFieldIndex("Reason");
            CreationDateTime = rows.GetFieldIndex("CreationDateTime");
            ElementType = rows.GetFieldIndex("ElementType");
            IDAuxElement = rows.GetFieldIndex("IDAuxElement");
            CylinderSide = rows.GetFieldIndex("CylinderSide");
            ExtraData = rows.GetFieldIndex("ExtraData");
            JobKey = rows.GetFieldIndex("JobKey");
            LinkedJobs = rows.GetFieldIndex("LinkedJobs");
        }

        public ElvoTor.DataModel.Job Read(Interfaces.IDatabaseRows rows)
        {
            using (new ElvoTor.DataModel.Validators.Utils.ValidationsIgnorer())
            {
                ElvoTor.DataModel.Job job = new ElvoTor.DataModel.Job();
                {
                    job.IDSystem = rows.GetInteger(IDSystem);
                    job.ID = rows.GetInteger(ID);
                    job.IDElement = rows.GetInteger(IDElement);
                    job.IDCKey = rows.GetInteger(IDCKey);
                    // Type, Status, Reason, ElementType and CylinderSide are all byte columns;
                    // each cast to its enum keeps whatever byte value is stored, named or not.
                    job.Type = (ElvoTor.Types.Jobs.JobType)rows.GetByte(Type);
                    job.Status = (ElvoTor.Types.Jobs.JobStatus)rows.GetByte(Status);
                    job.Reason = (ElvoTor.Types.Jobs.JobReason)rows.GetByte(Reason);
                    job.CreationDateTime = rows.GetDateTime(CreationDateTime);
                    job.ElementType = (ElvoTor.Types.Jobs.JobElement)rows.GetByte(ElementType);
                    job.IDAuxElement = rows.GetInteger(IDAuxElement);
                    job.CylinderSide = (ElvoTor.Types.Lockchart.LockchartAccessSide)rows.GetByte(CylinderSide);
                    job.ExtraData = rows.GetBytes(ExtraData);

                    // JobKey and LinkedJobs are read only when their ordinals are not -1;
                    // otherwise the Job keeps the values it was created with. For example, a row
                    // set whose LinkedJobs ordinal is -1 gives a Job with every other field filled
                    // but LinkedJobs untouched.
                    if (JobKey != -1)
                        job.JobKey = rows.GetBytes(JobKey);
                    if (LinkedJobs != -1)
                        job.LinkedJobs = rows.GetString(LinkedJobs);
                }
                return job;
            }
        }

        #endregion
    }
}
