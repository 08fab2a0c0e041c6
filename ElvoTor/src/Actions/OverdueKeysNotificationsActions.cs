using System;
using System.Collections.ObjectModel;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.DataModel;
using ElvoTor.Types.Notifications;
using ElvoTor.Types.Keys;
using ElvoTor.Types.CKeys;
using ElvoTor.Types.HandOutIn;
using ElvoTor.Messages.Notifications;

namespace ElvoTor.Actions
{
    /// <summary>
    /// Keeps the stored overdue-key notifications in step with handed-out keys. Each key type and
    /// key ID has at most one notification, and every public method first returns a no-change
    /// result when overdue-key notifications are turned off in the configuration.
    /// </summary>
    public class OverdueKeysNotificationsActions : Base.ActionsBase, IOverdueKeysNotificationsActions
    {
        #region Dependencies

        private IMechanicalKeysService mechanicalKeysService;
        /// <summary>
        /// Each service is looked up from the service locator on first use and reused after that,
        /// so building this class does not need the services to be registered yet.
        /// </summary>
        private IMechanicalKeysService MechanicalKeysService
        {
            get
            {
                if (this.mechanicalKeysService == null)
                    this.mechanicalKeysService = ServiceLocator.Current.GetService<IMechanicalKeysService>();

                return this.mechanicalKeysService;
            }
        }

        private IElectronicKeysService electronicKeysService;
        private IElectronicKeysService ElectronicKeysService
        {
            get
            {
                if (this.electronicKeysService == null)
                    this.electronicKeysService = ServiceLocator.Current.GetService<IElectronicKeysService>();

                return this.electronicKeysService;
            }
        }

        private ICKeysService cKeysService;
        private ICKeysService CKeysService
        {
            get
            {
                if (this.cKeysService == null)
                    this.cKeysService = ServiceLocator.Current.GetService<ICKeysService>();

                return this.cKeysService;
            }
        }

        private IHandOutsService handOutsService;
        private IHandOutsService HandOutsService
        {
            get
            {
                if (this.handOutsService == null)
                    this.handOutsService = ServiceLocator.Current.GetService<IHandOutsService>();

                return this.handOutsService;
            }
        }

        private IOverdueKeysNotificationsService overdueKeysNotificationsService;
        private IOverdueKeysNotificationsService OverdueKeysNotificationsService
        {
            get
            {
                if (this.overdueKeysNotificationsService == null)
                    this.overdueKeysNotificationsService = ServiceLocator.Current.GetService<IOverdueKeysNotificationsService>();

                return this.overdueKeysNotificationsService;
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
        /// Stops a second call from scanning while a scan is running, so the same overdue key is
        /// not given two notifications. A plain bool is not thread-safe, so this only guards
        /// against re-entry on one thread.
        /// </summary>
        private bool alreadyRunning = false;



        /// <summary>
        /// Scans mechanical, electronic and C-keys of the system and creates a notification for
        /// each handed-out key whose hand-in time has passed. It sends one message at most, and
        /// only when at least one notification was created. An ID of 0 does nothing.
        /// </summary>
        public void CheckForOverdueKeys(int idSystem)
        {
            if (idSystem == 0)
                return;

            if (this.alreadyRunning)
                return;

            if (!this.ConfigurationService.Configuration.Notifications.NotifyOverdueKeys)
                return;

            try
            {
                this.alreadyRunning = true;
                bool change = false;


                // The time is read once, so all three key lists are checked against the same
                // moment.
                DateTime now = DateTime.Now;

                // Mechanical Keys
                ObservableCollection<MechanicalKey> mks = this.MechanicalKeysService.GetMechanicalKeysBySystem(idSystem);
                // Count is read on every pass, so the loop follows the list if it changes.
                for (int i = 0; i < mks.Count; i++)
                {
                    MechanicalKey mk = mks[i];

                    // Check only the handed out keys that are available
                    if (mk.Status != KeyStatus.HandedOut)
                        continue;

                    // Check if there's a hand out
                    if (mk.HandOut == null)
                        continue;

                    // If no handin date just make a hand out into mandatory so no need to check
                    if (mk.HandOut.HandInDateTime == DateTime.MinValue)
                        continue;

                    // If handInDateTime is greater than now, the key is not yet overdue
                    if (mk.HandOut.HandInDateTime >= now)
                        continue;

                    // Check if it already has a notification
                    if (this.PersistedNotificationExists(idSystem, NotificationKeyType.MechanicalKey, mk.ID))
                        continue;

                    // Add new notification
                    OverdueKeyNotification notification = new OverdueKeyNotification(NotificationKeyType.MechanicalKey, mk.ID);
                    // The notification is tied to the system passed in, and the check for an
                    // existing one looks in that same system, so a notification that is already
                    // stored is found even when it differs from the current system of the
                    // program context.
                    notification.IDSystem = idSystem;
                    notification.Status = NotificationStatus.New;
                    this.OverdueKeysNotificationsService.CreateOverdueKeyNotification(notification);
                    change = true;
                }

                // Electronic Keys
                ObservableCollection<ElectronicKey> eks = this.ElectronicKeysService.GetElectronicKeysBySystem(idSystem);
                for (int i = 0; i < eks.Count; i++)
                {
                    ElectronicKey ek = eks[i];

                    // Check only the handed out keys that are available
                    if (ek.Status != KeyStatus.HandedOut)
                        continue;

                    // Check if there's a hand out
                    if (ek.HandOut == null)
                        continue;

                    // If no handin date just make a hand out into mandatory so no need to check
                    if (ek.HandOut.HandInDateTime == DateTime.MinValue)
                        continue;

                    // If handInDateTime is greater than now, the key is not yet overdue
                    if (ek.HandOut.HandInDateTime >= now)
                        continue;

                    // Check if it already has a notification
                    if (this.PersistedNotificationExists(idSystem, NotificationKeyType.ElectronicKey, ek.ID))
                        continue;

                    // Add new notification
                    OverdueKeyNotification notification = new OverdueKeyNotification(NotificationKeyType.ElectronicKey, ek.ID);
                    notification.IDSystem = idSystem;
                    notification.Status = NotificationStatus.New;
                    this.OverdueKeysNotificationsService.CreateOverdueKeyNotification(notification);
                    change = true;
                }

                // C-Keys
                ObservableCollection<CKey> cks = this.CKeysService.GetCKeysBySystem(idSystem);
                // Like the two loops above, this loop skips a handed-out C-key with no hand-out,
                // and the finally block still clears the running flag if the scan throws.
                for (int i = 0; i < cks.Count; i++)
                {
                    CKey ck = cks[i];

                    // Check only the handed out keys that are available
                    if (ck.Status != CKeyStatus.HandedOut)
                        continue;

                    // Check if there's a hand out
                    if (ck.HandOut == null)
                        continue;

                    // If no handin date just make a hand out into mandatory so no need to check
                    if (ck.HandOut.HandInDateTime == DateTime.MinValue)
                        continue;

                    // If handInDateTime is greater than now, the key is not yet overdue
                    if (ck.HandOut.HandInDateTime >= now)
                        continue;

                    // Check if it already has a notification
                    if (this.PersistedNotificationExists(idSystem, NotificationKeyType.CKey, ck.ID))
                        continue;

                    // Add new notification
                    OverdueKeyNotification notification = new OverdueKeyNotification(NotificationKeyType.CKey, ck.ID);
                    notification.IDSystem = idSystem;
                    notification.Status = NotificationStatus.New;
                    this.OverdueKeysNotificationsService.CreateOverdueKeyNotification(notification);
                    change = true;
                }

                // Send message if changed
                if (change)
                {
                    MessageManager.Send(new OverdueKeysNewNotificationsMessage());
                }
            }
            finally
            {
                // Runs even when an exception is thrown, so a failed scan does not block every
                // later scan.
                this.alreadyRunning = false;
            }

        }



        /// <summary>
        /// Removes the notification of a key that has just been handed in. It returns true only
        /// when a notification was actually deleted.
        /// </summary>
        public bool CheckForKeyHandedIn(int idSystem, HandOutKeyType keyType, int idKey)
        {
            if (!this.ConfigurationService.Configuration.Notifications.NotifyOverdueKeys)
                return false;

            NotificationKeyType nType = this.ConvertKeyType(keyType);

            OverdueKeyNotification notification = this.OverdueKeysNotificationsService.GetOverdueKeyNotificationByID(idSystem, nType, idKey);
            if (notification != null)
            {
                this.OverdueKeysNotificationsService.DeleteOverdueKeyNotification(notification);
                return true;
            }

            return false;
        }




        /// <summary>
        /// Brings the notification in line with an edited hand-out. An existing notification is
        /// removed when the hand-in time is cleared or moved to now or later. A missing one is
        /// created when the hand-in time is now in the past. Example: a hand-in at 09:00 edited at
        /// 10:00 gives AddedNotification.
        /// </summary>
        public EntityUpdateNotificationResult CheckForKeyHandOutEdited(HandOut handOut)
        {
            if (!this.ConfigurationService.Configuration.Notifications.NotifyOverdueKeys)
                return EntityUpdateNotificationResult.None;

            NotificationKeyType nType = this.ConvertKeyType(handOut.KeyType);

            OverdueKeyNotification notification = this.OverdueKeysNotificationsService.GetOverdueKeyNotificationByID(handOut.IDSystem, nType, handOut.IDKey);
            if (notification != null)
            {
                // Updated with no handin
                if (handOut.HandInDateTime == DateTime.MinValue)
                {
                    // Should delete
                    this.OverdueKeysNotificationsService.DeleteOverdueKeyNotification(notification);
                    return EntityUpdateNotificationResult.RemovedNotification;
                }

                // Update with handin in the future
                if (handOut.HandInDateTime >= DateTime.Now)
                {
                    // Should delete
                    this.OverdueKeysNotificationsService.DeleteOverdueKeyNotification(notification);
                    return EntityUpdateNotificationResult.RemovedNotification;
                }
            }
            else
            {
                // Updated with overdue hand in
                if (handOut.HandInDateTime != DateTime.MinValue)
                {
                    // Check hand in date in the past
                    if (handOut.HandInDateTime < DateTime.Now)
                    {
                        // Should create new one
                        notification = new OverdueKeyNotification(nType, handOut.IDKey);
                        notification.IDSystem = handOut.IDSystem;
                        notification.Status = NotificationStatus.New;
                        this.OverdueKeysNotificationsService.CreateOverdueKeyNotification(notification);
                        return EntityUpdateNotificationResult.AddedNotification;
                    }
                }
            }


            return EntityUpdateNotificationResult.None;
        }


        /// <summary>
        /// Removes the notification of a deleted mechanical key so it does not point to a key that
        /// no longer exists. It returns true only when a notification was deleted.
        /// </summary>
        public bool CheckForDeletedMechanicalKey(MechanicalKey mechanicalKey)
        {
            if (!this.ConfigurationService.Configuration.Notifications.NotifyOverdueKeys)
                return false;

            // Since its a mechanical key delete
            OverdueKeyNotification notification = this.OverdueKeysNotificationsService.GetOverdueKeyNotificationByID(mechanicalKey.IDSystem, NotificationKeyType.MechanicalKey, mechanicalKey.ID);
            if (notification != null)
            {
                this.OverdueKeysNotificationsService.DeleteOverdueKeyNotification(notification);
                return true;
            }

            return false;
        }



        #region Privates

        /// <summary>
        /// Looks the notification up in the system given by the caller.
        /// </summary>
        private bool PersistedNotificationExists(int idSystem, NotificationKeyType keyType, int idKey)
        {
            OverdueKeyNotification notification = this.OverdueKeysNotificationsService.GetOverdueKeyNotificationByID(idSystem, keyType, idKey);
            return notification != null;
        }

        /// <summary>
        /// Maps a hand-out key type to the matching notification key type. Any other value maps to
        /// None, and no key is stored under None, so lookups with it are expected to find nothing.
        /// </summary>
        private NotificationKeyType ConvertKeyType(HandOutKeyType keyType)
        {
            switch (keyType)
            {
                case HandOutKeyType.MechanicalKey:
                    return NotificationKeyType.MechanicalKey;
                case HandOutKeyType.ElectronicKey:
                    return NotificationKeyType.ElectronicKey;
                case HandOutKeyType.CKey:
                    return NotificationKeyType.CKey;
                default:
                    return NotificationKeyType.None;
            }
        }

        #endregion



    }
}
