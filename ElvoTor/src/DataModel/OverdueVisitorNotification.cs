/*
 * Represents the notification state for one overdue visitor: a status, a notification ID and the
 * visitor, who is fetched on first access.
 */
using ElvoTor.DataModel.Base;
using ElvoTor.Types.Notifications;
using ElvoTor.Utils.LazyFinders;
using System;

namespace ElvoTor.DataModel
{
    /// <summary>
    /// This class represents a notification for an overdue visitor
    /// </summary>
    public class OverdueVisitorNotification : SystemIndexedEntity<int>
    {
        #region Attributes
        private NotificationStatus status;
        /// <summary>
        /// Int32 is the same type as the int used for IDNotification in the other notification
        /// classes.
        /// </summary>
        private Int32 idNotification;
        private Person visitor;
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public OverdueVisitorNotification() : base()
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
        public Int32 IDNotification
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

        /// <summary>
        /// VisitorLazyFinder receives IDSystem and the entity's own ID, so this notification's ID
        /// doubles as the visitor's ID; set both before the first read. The result is cached for
        /// later reads and is not reloaded if ID changes afterwards.
        /// </summary>
        public Person Visitor
        {
            get
            {
                if (this.visitor == null)
                {
                    VisitorLazyFinder visitorLazyFinder = new VisitorLazyFinder();
                    this.visitor = visitorLazyFinder.Get(this.IDSystem, this.ID);
                }

                return this.visitor;
            }
        }
    }
}
