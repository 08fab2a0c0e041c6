/*
 * Keeps stored overdue-visitor notifications in step with visitor data. A scan over the visitors
 * of the program's current system creates a New notification for each active visitor whose out
 * time has passed and who has none yet, then sends one message if anything was created. Event
 * handlers for a visitor being created, updated, activated, deactivated or deleted add or remove
 * that single visitor's notification. Each public method first reads the NotifyOverdueVisitors
 * setting and does nothing when it is off. Lookups use the visitor's system ID and visitor ID.
 */
using System;
using System.Collections.ObjectModel;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.DataModel;
using ElvoTor.Types.Notifications;
using ElvoTor.Context;
using ElvoTor.Messages.Notifications;

namespace ElvoTor.Actions
{
    public class OverdueVisitorsNotificationsActions : Base.ActionsBase, IOverdueVisitorsNotificationsActions
    {
        #region Dependencies

        private IVisitorsService visitorsService;
        /// <summary>
        /// Resolved from the service locator on first access and kept in the field, so later calls
        /// reuse the same instance; the two properties below follow the same pattern.
        /// </summary>
        private IVisitorsService VisitorsService
        {
            get
            {
                if (this.visitorsService == null)
                    this.visitorsService = ServiceLocator.Current.GetService<IVisitorsService>();

                return this.visitorsService;
            }
        }



        private IOverdueVisitorsNotificationsService overdueVisitorsNotificationsService;
        private IOverdueVisitorsNotificationsService OverdueVisitorsNotificationsService
        {
            get
            {
                if (this.overdueVisitorsNotificationsService == null)
                    this.overdueVisitorsNotificationsService = ServiceLocator.Current.GetService<IOverdueVisitorsNotificationsService>();

                return this.overdueVisitorsNotificationsService;
            }
        }

        private IConfigurationService configurationService;
        private IConfigurationService ConfigurationService
        {
            get
            {
                if (this.configurationService == null)
                    this.configurationService = ServiceLocator.Current.GetService<IConfigurationService>();

                return this.configurationService;
            }
        }

        #endregion

        /// <summary>
        /// Guard for CheckForOverdueVisitors: a call made while a scan is still in progress returns
        /// at once instead of scanning again.
        /// </summary>
        private bool alreadyRunning = false;


        /// <summary>
        /// Scans every visitor of the current system and creates notifications for overdue ones. It
        /// returns without work when a scan is already running or the setting is off. A visitor is
        /// skipped when it has no out time (null or MinValue), is not yet past it, is inactive, or
        /// already has a stored notification.
        /// </summary>
        public void CheckForOverdueVisitors()
        {
            if (this.alreadyRunning)
                return;

            if (!this.ConfigurationService.Configuration.Notifications.NotifyOverdueVisitors)
                return;

            try
            {
                this.alreadyRunning = true;
                bool change = false;

                // The system comes from the program context rather than from a parameter, so the
                // scan covers only the currently selected system.
                ObservableCollection<Person> visitors = this.VisitorsService.GetVisitorsBySystem(ProgramContext.Current.System.CurrentSystem.ID);

                // Cache now instance to avoid several calls
                DateTime now = DateTime.Now;

                // The count is read once before the loop, so the loop bounds are fixed when it
                // starts.
                for (int i = 0, count = visitors.Count; i < count; i++)
                {
                    // Worked case: with an out time of 10:00 and now at 10:05 the visitor is
                    // overdue; an out time exactly equal to now is treated as not yet overdue.
                    Person visitor = visitors[i];

                    // If visitor has no date or no hours
                    if (visitor.VisitorOutDateTime == null || visitor.VisitorOutDateTime.Value == DateTime.MinValue)
                        continue;

                    // If visitorOutDateTime is greater than now, the visitor is not yet overdue
                    if (visitor.VisitorOutDateTime >= now)
                        continue;

                    // If visitor is also inactive no notification is created
                    if (visitor.Status == DataModel.SubModel.Person.PersonStatus.Inactive)
                        continue;

                    // Check if it already has a notification
                    if (this.PersistedVisitorNotificationExists(visitor))
                        continue;

                    // Add new notification
                    OverdueVisitorNotification notification = new OverdueVisitorNotification();
                    notification.IDSystem = visitor.IDSystem;
                    notification.ID = visitor.ID;
                    notification.Status = NotificationStatus.New;
                    notification.IDSystem = ProgramContext.Current.System.CurrentSystem.ID;
                    // Setting change records that at least one notification was created, which
                    // decides whether the message below is sent.
                    this.OverdueVisitorsNotificationsService.CreateOverdueVisitorNotification(notification);
                    change = true;
                }


                // Send message if changed
                if (change)
                {
                    // One message per scan, however many notifications were created; a scan that
                    // creates three sends it once, and a scan that creates none sends nothing.
                    MessageManager.Send(new OverdueVisitorsNewNotificationsMessage());
                }
            }
            finally
            {
                // Runs even if a service call throws, so a failed scan does not leave the guard
                // set and block every later scan.
                this.alreadyRunning = false;
            }
        }



        /// <summary>
        /// Removes a visitor's notification when the visitor becomes inactive. The inactive test
        /// reads the Visitor held by the stored notification, not the argument passed in. It
        /// returns true only when a notification was deleted.
        /// </summary>
        public bool CheckForVisitorDeactivated(Person visitor)
        {
            if (!this.ConfigurationService.Configuration.Notifications.NotifyOverdueVisitors)
                return false;

            // Get notification
            OverdueVisitorNotification notification = this.OverdueVisitorsNotificationsService.GetOverdueVisitorNotificationByIDVisitor(visitor.IDSystem, visitor.ID);
            if (notification != null)
            {
                // Cache
                Person visitorCached = notification.Visitor;

                // Check
                if (visitorCached.Status == DataModel.SubModel.Person.PersonStatus.Inactive)
                {
                    // Delete
                    this.OverdueVisitorsNotificationsService.DeleteOverdueVisitorNotification(notification);
                    return true;
                }


            }


            return false;
        }

        /// <summary>
        /// Creates a notification for a reactivated visitor whose out time has already passed,
        /// unless one exists. It returns true only when it creates one; a future, null or MinValue
        /// out time leaves storage unchanged.
        /// </summary>
        public bool CheckForVisitorActivated(Person visitor)
        {
            if (!this.ConfigurationService.Configuration.Notifications.NotifyOverdueVisitors)
                return false;

            // If visitor has any date
            if (visitor.VisitorOutDateTime != null && visitor.VisitorOutDateTime.Value != DateTime.MinValue)
            {
                // Cache now instance to avoid several calls
                DateTime now = DateTime.Now;

                // Check if the due date is before now
                if (visitor.VisitorOutDateTime < now)
                {
                    // Get notification
                    OverdueVisitorNotification notification = this.OverdueVisitorsNotificationsService.GetOverdueVisitorNotificationByIDVisitor(visitor.IDSystem, visitor.ID);
                    if (notification == null)
                    {
                        // Create a new one
                        notification = new OverdueVisitorNotification();
                        notification.IDSystem = visitor.IDSystem;
                        notification.ID = visitor.ID;
                        notification.Status = NotificationStatus.New;
                        this.OverdueVisitorsNotificationsService.CreateOverdueVisitorNotification(notification);
                        return true;
                    }
                }
            }


            return false;
        }

        /// <summary>
        /// Deletes the visitor's notification if one exists, without regard to status or dates, and
        /// returns whether anything was removed.
        /// </summary>
        public bool CheckForVisitorDeleted(Person visitor)
        {
            if (!this.ConfigurationService.Configuration.Notifications.NotifyOverdueVisitors)
                return false;

            // Get notification
            OverdueVisitorNotification notification = this.OverdueVisitorsNotificationsService.GetOverdueVisitorNotificationByIDVisitor(visitor.IDSystem, visitor.ID);
            if (notification != null)
            {
                this.OverdueVisitorsNotificationsService.DeleteOverdueVisitorNotification(notification);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Same rule as activation: a new visitor with a past out time and no stored notification
        /// gets one, and true is returned only then.
        /// </summary>
        public bool CheckForVisitorCreated(Person visitor)
        {
            if (!this.ConfigurationService.Configuration.Notifications.NotifyOverdueVisitors)
                return false;

            // Cache now instance to avoid calling several times
            DateTime now = DateTime.Now;

            // If visitor has any date
            if (visitor.VisitorOutDateTime != null && visitor.VisitorOutDateTime.Value != DateTime.MinValue)
            {
                // Check if the due date is before now
                if (visitor.VisitorOutDateTime < now)
                {
                    // Get notification
                    OverdueVisitorNotification notification = this.OverdueVisitorsNotificationsService.GetOverdueVisitorNotificationByIDVisitor(visitor.IDSystem, visitor.ID);
                    if (notification == null)
                    {
                        // Create a new one
                        notification = new OverdueVisitorNotification();
                        notification.IDSystem = visitor.IDSystem;
                        notification.ID = visitor.ID;
                        notification.Status = NotificationStatus.New;
                        this.OverdueVisitorsNotificationsService.CreateOverdueVisitorNotification(notification);
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Re-evaluates one visitor after an edit. An inactive visitor leaves storage untouched.
        /// With a past out time a missing notification is created (Added); an existing one is kept
        /// (None). With an out time now or later, or with no out time, an existing notification is
        /// deleted (Removed). Example: moving the out time from yesterday to tomorrow deletes the
        /// notification and returns RemovedNotification.
        /// </summary>
        public EntityUpdateNotificationResult CheckForVisitorUpdated(Person visitor)
        {
            if (!this.ConfigurationService.Configuration.Notifications.NotifyOverdueVisitors)
                return EntityUpdateNotificationResult.None;

            // If updated visitor is inactive, then do nothing
            if (visitor.Status == DataModel.SubModel.Person.PersonStatus.Inactive)
                return EntityUpdateNotificationResult.None;

            // Cache now instance to avoid calling several times
            DateTime now = DateTime.Now;

            // If visitor has any date
            if (visitor.VisitorOutDateTime != null && visitor.VisitorOutDateTime.Value != DateTime.MinValue)
            {

                // Check if the due date is before now
                if (visitor.VisitorOutDateTime < now)
                {

                    // Get notification
                    OverdueVisitorNotification notification = this.OverdueVisitorsNotificationsService.GetOverdueVisitorNotificationByIDVisitor(visitor.IDSystem, visitor.ID);
                    if (notification == null)
                    {
                        // Create a new one
                        notification = new OverdueVisitorNotification();
                        notification.IDSystem = visitor.IDSystem;
                        notification.ID = visitor.ID;
                        notification.Status = NotificationStatus.New;
                        this.OverdueVisitorsNotificationsService.CreateOverdueVisitorNotification(notification);
                        return EntityUpdateNotificationResult.AddedNotification;
                    }

                }
                else // not overdue
                {
                    // Get notification
                    OverdueVisitorNotification notification = this.OverdueVisitorsNotificationsService.GetOverdueVisitorNotificationByIDVisitor(visitor.IDSystem, visitor.ID);
                    // Reached when the out time is equal to or after now, so an earlier
                    // notification no longer applies.
                    if (notification != null)
                    {
                        // Delete
                        this.OverdueVisitorsNotificationsService.DeleteOverdueVisitorNotification(notification);
                        return EntityUpdateNotificationResult.RemovedNotification;
                    }


                }

            }
            else // Visitor out date is set to no date 
            {
                // Get notification
                OverdueVisitorNotification notification = this.OverdueVisitorsNotificationsService.GetOverdueVisitorNotificationByIDVisitor(visitor.IDSystem, visitor.ID);
                // Clearing the out time means the visitor can no longer be overdue, so any stored
                // notification is removed.
                if (notification != null)
                {
                    this.OverdueVisitorsNotificationsService.DeleteOverdueVisitorNotification(notification);
                    return EntityUpdateNotificationResult.RemovedNotification;
                }

            }

            return EntityUpdateNotificationResult.None;
        }




        #region Privates

        /// <summary>
        /// Existence check used by the scan; it looks up by the visitor's own system ID and visitor
        /// ID.
        /// </summary>
        private bool PersistedVisitorNotificationExists(Person visitor)
        {
            OverdueVisitorNotification notification = this.OverdueVisitorsNotificationsService.GetOverdueVisitorNotificationByIDVisitor(visitor.IDSystem, visitor.ID);
            return notification != null;
        }

        #endregion

    }
}
