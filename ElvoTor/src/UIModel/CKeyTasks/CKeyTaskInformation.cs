/*
 * Pairs a task type with its data object. Nothing ties the runtime type of Data to TaskType.
 */
using ElvoTor.Types.CKeyTasks;

namespace ElvoTor.UIModel.CKeyTasks
{
    public class CKeyTaskInformation
    {
        /// <summary>
        /// The result is TaskType None with a null Data.
        /// </summary>
        public CKeyTaskInformation()
        {
            TaskType = CKeyTaskType.None;
            Data = null;
        }
        public CKeyTaskInformation(CKeyTaskType taskType, CKeyTaskData data)
        {
            TaskType = taskType;
            Data = data;
        }
        public CKeyTaskType TaskType { get; set; }
        public CKeyTaskData Data { get; set; }
    }
}
