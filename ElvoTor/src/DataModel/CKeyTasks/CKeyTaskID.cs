using System;

namespace ElvoTor.DataModel.CKeyTasks
{
    /// <summary>
    /// Identifies a C-Key task by the job it belongs to.
    /// </summary>
    public class CKeyTaskID : IComparable
    {
        public CKeyTaskID(int idJob)
        {
            IDJob = idJob;
        }

        public int IDJob { get; set; }

        public int CompareTo(object obj)
        {
            if (obj == null) return 1;

            return IDJob.CompareTo(((CKeyTaskID)obj).IDJob);
        }
    }
}
