/*
 * Represents the notification state for one overdue employee: a status, a notification ID and the
 * employee, who is loaded on demand.
 */
using ElvoTor.DataModel.Base;
using ElvoTor.Types.Notifications;
using ElvoTor.Utils.LazyFinders;

namespace ElvoTor.DataModel
{
    /// <summary>
    /// This class represents a notification for an overdue key holder
    /// </summary>
    public class OverdueEmployeeNotification : SystemIndexedEntity<int>
    {
        #region Attributes
        private NotificationStatus status;
        private Person employee;
        private int idNotification;
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public OverdueEmployeeNotification() : base()
        {
        }
        #endregion
        public NotificationStatus Status
        {
            get
            {
                return this.status;
            }

            set
            {
                if (this.status != value)
                {
                    this.status = value; 
                    this.Changed("Status");
                }
            }
        }

        /// <summary>
        /// The entity's own ID is passed to EmployeeLazyFinder as the person ID within IDSystem, so
        /// both must be set before the first read. The loaded person is cached and nothing in this
        /// class clears it, so a later change of ID still returns the first person.
        /// </summary>
        public Person Employee
        {
            get
            {
                if (this.employee == null)
                {
                    EmployeeLazyFinder employeeLazyFinder = new EmployeeLazyFinder();
                    this.employee = employeeLazyFinder.Get(this.IDSystem, this.ID);
                }

                return this.employee;
            }
        }

        public int IDNotification
        {
            get
            {
                return this.idNotification;
            }

            set
            {
                if (this.idNotification != value)
                {
                    this.idNotification = value; 
                    this.Changed("IDNotification");
                }                
            }
        }

    }
}
