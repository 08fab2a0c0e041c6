/*
 * Payload-free message announcing a deleted controller-task-completed notification, without saying
 * which one.
 */
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Notifications
{
    public class ControllerTaskCompletedNotificationDeletedMessage : MessageBase
    {
        public ControllerTaskCompletedNotificationDeletedMessage() : base()
        {
        }
    }
}
