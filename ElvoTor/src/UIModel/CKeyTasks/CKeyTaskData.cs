/*
 * Empty base type from which the key task data classes derive.
 */
namespace ElvoTor.UIModel.CKeyTasks
{
    public class CKeyTaskData
    {
        public CKeyTaskData()
        {
            return;
        }
    }
}
