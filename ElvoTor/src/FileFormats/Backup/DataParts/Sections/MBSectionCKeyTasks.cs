/*
 * Backs up the CKey tasks of one job as repeated CKeyTask XML elements and restores them. GetData
 * fetches the tasks by the job's system and ID and appends one MBSectionCKeyTask per task;
 * SaveData hands each entry the same job, in list order.
 */
using ElvoTor.DataModel;
using ElvoTor.FileFormats.Backup.DataParts.Base;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    [XmlRoot("CKeyTasks")]
    public class MBSectionCKeyTasks : MBDataPart
    {
        private List<MBSectionCKeyTask> ckeyTasks;

        public MBSectionCKeyTasks()
        {
            this.CKeyTasks = new List<MBSectionCKeyTask>();
        }

        [XmlElement("CKeyTask")]
        public List<MBSectionCKeyTask> CKeyTasks
        {
            get => this.ckeyTasks;
            set => this.ckeyTasks = value;
        }

        /// <summary>
        /// Appends to the current list, so calling it twice on one instance yields each task twice.
        /// </summary>
        public void GetData(MBContext context, Job job)
        {
            List<CKeyTask> tasks = CKeyTasksTransceiver.GetCKeyTasksByJob(job.IDSystem, job.ID);

            int count = tasks.Count;
            for (int i = 0; i < count; i++)
            {
                CKeyTask task = tasks[i];
                MBSectionCKeyTask sectionTask =  new MBSectionCKeyTask();
                sectionTask.GetData(context, task);
                this.CKeyTasks.Add(sectionTask);
            }
        }

        public void SaveData(MBContext context, Job job)
        {
            int count = this.CKeyTasks.Count;
            for (int i = 0; i < count; i++)
            {
                this.CKeyTasks[i].SaveData(context, job);
            }
        }
    }
}
