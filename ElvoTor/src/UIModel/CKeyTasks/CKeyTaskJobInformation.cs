/*
 * Groups a Job with a list of key tasks. The list starts empty and Job starts null.
 */
using ElvoTor.DataModel;
using System.Collections.Generic;

namespace ElvoTor.UIModel.CKeyTasks
{
    public class CKeyTaskJobInformation
    {
        public CKeyTaskJobInformation()
        {
            Tasks = new List<CKeyTaskInformation>();
        }
        public Job Job { get; set; }
        public List<CKeyTaskInformation> Tasks { get; set; }
        /// <summary>
        /// Returns 0 rather than throwing if Tasks was set to null.
        /// </summary>
        public int NumTasks { get { if(Tasks == null) { return 0; } else { return Tasks.Count; } } }
    }
}
