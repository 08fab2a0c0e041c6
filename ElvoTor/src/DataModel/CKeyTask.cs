/*
 * Holds a task mark for one job in a system, keyed by the job ID, and calls Changed only when
 * TaskMark really changes.
 */
using ElvoTor.DataModel.Base;

namespace ElvoTor.DataModel
{
    public class CKeyTask : SystemIndexedEntity<CKeyTasks.CKeyTaskID>
    {
        public CKeyTask(int idSystem, int idJob, int taskMark)
        {
            ID = new CKeyTasks.CKeyTaskID(idJob);
            IDSystem = idSystem;
            ID.IDJob = idJob;
            // A taskMark of 0 equals the field's default, so this assignment then raises no
            // change.
            TaskMark = taskMark;
        }


        private int mTaskMark;
        public int TaskMark
        {
            get => mTaskMark;
            set
            {
                if (mTaskMark == value) return;
                mTaskMark = value;
                Changed(nameof(TaskMark));
            }
        }
    }
}
