/*
 * Keeps the overdue-key notifications of a system in Entities, keyed by key type together with key
 * id. Each load first deletes every electronic-key notification through the transceiver and then
 * fetches again, so the cache starts out with the other key types. Other methods call loadData,
 * then change the cache and forward the change to the transceiver.
 * GetOverdueKeysNotificationListAdaptersBySystem turns each cached notification into a display row
 * with its key, holder and hand-out details, taking the holder from the key or, for C-keys, from
 * the user and employee services.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.OverdueKeyNotificationList;
using ElvoTor.DataModel.Notifications;
using ElvoTor.Services.Base;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.Notifications;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Persons;
using System.Collections.ObjectModel;
using System;
using ElvoTor.Types.UI;

namespace ElvoTor.Services
{
    /// <summary>
    /// Entities are keyed by OverdueKeyItemID, which carries a KeyType and an IDKey.
    /// </summary>
    public class OverdueKeysNotificationsService : DataServiceBase<OverdueKeyNotification, OverdueKeyItemID>, IOverdueKeysNotificationsService
    {
        #region Members
        /// <summary>
        /// Resolved on first use by Transceiver and cached here.
        /// </summary>
        private IOverdueKeysNotificationsTransceiver m_Transceiver = null;
        #endregion //end of members

        public OverdueKeysNotificationsService() : base(ListEntityType.OverdueKeyNotifications)
        {

        }

        /// <summary>
        /// Overdue key notifications transceiver.
        /// </summary>
        private IOverdueKeysNotificationsTransceiver Transceiver
        {
            get
            {
                if (m_Transceiver == null)
                {
                    // The locator is asked only once; every later read returns the cached
                    // instance.
                    m_Transceiver = ServiceLocator.Current.GetService<IOverdueKeysNotificationsTransceiver>();
                }

                return m_Transceiver;
            }
        }

        public ObservableCollection<OverdueKeyNotification> GetOverdueKeysNotificationsBySystem(int idSystem)
        {
            loadData(idSystem);
            // The live Entities collection is returned, so later local changes appear in it.
            return Entities;
        }

        /// <summary>
        /// Gets the overdue keys notifications by system.
        /// </summary>
        /// <param name="idSystem"></param>
        /// <returns></returns>
        public ObservableCollection<OverdueKeyNotificationListAdapter> GetOverdueKeysNotificationListAdaptersBySystem(int idSystem)
        {
            // These services are looked up on every call rather than cached.
            IUsersService usersService = ServiceLocator.Current.GetService<IUsersService>();
            IEmployeesService employeesService = ServiceLocator.Current.GetService<IEmployeesService>();

            loadData(idSystem);
            int count = Entities.Count;
            // A new collection is built on each call; it is not updated when the cache changes
            // later.
            ObservableCollection<OverdueKeyNotificationListAdapter> overdueKeyNotificationsListAdapters = new ObservableCollection<OverdueKeyNotificationListAdapter>();
            PersonUtils personUtils = new PersonUtils();

            for (int i = 0; i < count; i++)
            {
                // Each row is built inside its own try, so a failing row is logged and skipped
                // while the others are still built.
                try
                {
                    OverdueKeyNotificationListAdapter overdueKeyNotificationListAdapter = new OverdueKeyNotificationListAdapter();
                    Person person = null;

                    HandOut handOut = null;

                    switch (Entities[i].ID.KeyType)
                    {
                        // Electronic-key notifications reach this case only when
                        // CreateOverdueKeyNotification adds them after a load, because loadData
                        // deletes them.
                        case NotificationKeyType.ElectronicKey:
                            ElectronicKey ek = Entities[i].GetKey<ElectronicKey>();
                            person = ek.KeyHolder;

                            overdueKeyNotificationListAdapter.KeyType = NotificationKeyType.ElectronicKey;
                            overdueKeyNotificationListAdapter.KeyName = ek.Name;
                            overdueKeyNotificationListAdapter.KeyMark = ek.Marking;
                            overdueKeyNotificationListAdapter.ID = ek.ID;
                            overdueKeyNotificationListAdapter.IDSystem = ek.IDSystem;

                            handOut = ek.HandOut;
                            break;
                        case NotificationKeyType.MechanicalKey:
                            MechanicalKey mk = Entities[i].GetKey<MechanicalKey>();
                            person = mk.KeyHolder;

                            overdueKeyNotificationListAdapter.KeyType = NotificationKeyType.MechanicalKey;
                            overdueKeyNotificationListAdapter.KeyName = mk.Name;
                            overdueKeyNotificationListAdapter.KeyMark = mk.Marking;
                            overdueKeyNotificationListAdapter.ID = mk.ID;
                            overdueKeyNotificationListAdapter.IDSystem = mk.IDSystem;

                            handOut = mk.HandOut;
                            break;
                        case NotificationKeyType.CKey:
                            CKey ck = Entities[i].GetKey<CKey>();
                            // A C-key has no holder of its own here; the holder is the employee
                            // linked to the key's user.
                            User user = usersService.GetUserByID(ck.IDSystem, ck.IDUser);
                            person = employeesService.GetEmployeeByID(user.IDSystem, user.IDEmployee);

                            overdueKeyNotificationListAdapter.KeyType = NotificationKeyType.CKey;
                            overdueKeyNotificationListAdapter.KeyName = ck.Name;
                            overdueKeyNotificationListAdapter.KeyMark = ck.Marking;
                            overdueKeyNotificationListAdapter.ID = ck.ID;
                            overdueKeyNotificationListAdapter.IDSystem = ck.IDSystem;

                            handOut = ck.HandOut;
                            break;
                        default:
                            // For an unknown key type, continue moves on to the next notification,
                            // and no row is added.
                            continue;
                    }

                    // With no holder, the name, email and phone stay unset.
                    if (person != null)
                    {
                        overdueKeyNotificationListAdapter.KeyHolderName = personUtils.GetPersonCompleteName(person);
                        overdueKeyNotificationListAdapter.KeyHolderEmail = person.Email;
                        overdueKeyNotificationListAdapter.KeyHolderPhone = person.Phone;
                    }

                    // With no hand-out record, both date fields stay unset.
                    if (handOut != null)
                    {
                        overdueKeyNotificationListAdapter.HandOutDateTime = handOut.HandOutDateTime;
                        overdueKeyNotificationListAdapter.HandInDateTime = handOut.HandInDateTime;
                    }

                    overdueKeyNotificationsListAdapters.Add(overdueKeyNotificationListAdapter);
                }
                catch (Exception exp)
                {
                    LogManager.LogException(exp);
                }
            }

            // Holds one row for each notification that was mapped without an exception, in cache
            // order.
            return overdueKeyNotificationsListAdapters;
        }

        /// <summary>
        /// Counts the notifications by system.
        /// </summary>
        /// <param name="idSystem"></param>
        /// <returns></returns>
        public int CountNotifications(int idSystem)
        {
            loadData(idSystem);
            return Entities.Count;
        }

        /// <summary>
        /// Counts the new notifications by system.
        /// </summary>
        /// <param name="idSystem"></param>
        /// <returns></returns>
        public int CountNewNotifications(int idSystem)
        {
            loadData(idSystem);
            // Counts the entries whose Status is New; e.g. New, Viewed, New gives 2.
            int entitiesCount = Entities.Count;
            int newNotificationsCount = 0;

            for (int i = 0; i < entitiesCount; i++)
            {
                if (Entities[i].Status == NotificationStatus.New)
                {
                    newNotificationsCount += 1;
                }
            }

            return newNotificationsCount;
        }

        /// <summary>
        /// Creates an overdue key notification .
        /// </summary>
        /// <param name="notification"></param>
        public void CreateOverdueKeyNotification (OverdueKeyNotification notification)
        {
            loadData(notification.IDSystem);
            // The entry is added to the cache before the transceiver call, so if that call throws,
            // the local entry stays.
            AddEntity(notification);
            Transceiver.CreateOverdueKeyNotification(notification);
        }

        /// <summary>
        /// Sets the notification as 'Seen/Viewed'.
        /// </summary>
        /// <param name="idSystem"></param>
        public void SetOverdueKeyNotificationsAsSeen(int idSystem)
        {
            loadData(idSystem);
            // The transceiver is updated first, so if that call throws, the local statuses stay
            // unchanged.
            Transceiver.SetOverdueKeyNotificationsAsSeen(idSystem);

            //update local data
            ObservableCollection<OverdueKeyNotification> overdueKeyNotifications = GetOverdueKeysNotificationsBySystem(idSystem);
            // i fixes the count before the loop starts.
            for (int i = overdueKeyNotifications.Count, j = 0; j < i; j++)
            {
                overdueKeyNotifications[j].Status = NotificationStatus.Viewed;
            }
        }

        /// <summary>
        /// Deletes an overdue key notification.
        /// </summary>
        /// <param name="notification"></param>
        public void DeleteOverdueKeyNotification(OverdueKeyNotification notification)
        {
            loadData(notification.IDSystem);
            // The entry leaves the cache before the transceiver delete is sent.
            RemoveEntity(notification);
            Transceiver.DeleteOverdueKeyNotification(notification);
        }

        /// <summary>
        /// Gets an overdue key notification
        /// </summary>
        /// <param name="idSystem"></param>
        /// <param name="keyType"></param>
        /// <param name="idKey"></param>
        /// <returns></returns>
        public OverdueKeyNotification GetOverdueKeyNotificationByID(int idSystem, NotificationKeyType keyType, int idKey)
        {
            // Both parts of the key must match, because the same numeric id can occur under two
            // key types; e.g. mechanical key 7 and C-key 7 are different entries.
            loadData(idSystem);

            int count = Entities.Count;

            for (int i = 0; i < count; i++)
            {
                if (Entities[i].ID.KeyType == keyType)
                {
                    if (Entities[i].ID.IDKey == idKey)
                    {
                        return Entities[i];
                    }
                }
            }

            // Returns null when no entry matches.
            return null;
        }

        /// <summary>
        /// Deletes all the overdue keys notifications
        /// </summary>
        public void DeleteOverdueKeyNotifications()
        {
            ClearEntities();
            // Clearing the flag makes the next call fetch again, unlike the employee and visitor
            // services, whose delete-all keeps it.
            DataLoaded = false;
            Transceiver.DeleteOverdueKeyNotifications();
        }

        /// <summary>
        /// Reloads the Keys Notifications List
        /// </summary>
        /// <param name="idSystem"></param>
        public void Reset(int idSystem)
        {
            DataLoaded = false;
            ClearEntities();
        }

        #region Private Methods

        /// <summary>
        /// Loads the overdue keys notifications.
        /// </summary>
        /// <param name="idSystem"></param>
        private void loadData(int idSystem)
        {
            // An already loaded cache is returned without asking the transceiver.
            if (DataLoaded)
            {
                return;
            }

            try
            {
                // The finally block resets LoadingData even if a fetch or delete throws;
                // DataLoaded then stays false.
                LoadingData = true;
                ObservableCollection<OverdueKeyNotification> overdueKeyNotifications = Transceiver.GetOverdueKeysNotificationsBySystem(idSystem);

                int count = overdueKeyNotifications.Count;
                // Set when at least one delete was sent, which means the fetched list must be
                // fetched again.
                bool keyNotificationsQtyChanged = false;

                //delete the electronic key notifications
                for (int i = 0; i < count; i++)
                {
                    switch (overdueKeyNotifications[i].ID.KeyType)
                    {
                        case NotificationKeyType.ElectronicKey:
                            // Electronic-key notifications are deleted from the store, not only
                            // left out of the cache.
                            Transceiver.DeleteOverdueKeyNotification(overdueKeyNotifications[i]);
                            keyNotificationsQtyChanged = true;
                            break;
                    }
                }

                if (keyNotificationsQtyChanged)
                {
                    // Fetching again makes the cache match the store after the deletes; e.g. 5
                    // fetched with 2 electronic sends 2 deletes, and the cache is filled from the
                    // new list.
                    overdueKeyNotifications = Transceiver.GetOverdueKeysNotificationsBySystem(idSystem);
                    count = overdueKeyNotifications.Count;
                }

                // The cache is cleared only after all fetches and deletes succeed.
                ClearEntities();
                for (int i = 0; i < count; i++)
                {
                    AddEntity(overdueKeyNotifications[i]);
                }

                // Set only after every entry has been added.
                DataLoaded = true;
            }
            finally
            {
                LoadingData = false;
            }
        }
        #endregion //end of private methods
    }
}
