/*
 * Carries the Person selected for an overdue notification as SelectedPerson; a private setter
 * fixes it at construction.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Notifications
{
    public class OverduePersonSelectedNotificationMessage : MessageBase
    {
        public OverduePersonSelectedNotificationMessage(Person person) : base()
        {
            SelectedPerson = person;
        }

        #region Properties

        public Person SelectedPerson { get; private set; }

        #endregion Properties
    }
}
