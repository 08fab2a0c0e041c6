/*
 * Keeps the revalidated-key notifications of a system in the base class entity list and forwards
 * creation and deletion to a transceiver. The list, both counts and creation first call
 * LoadDataOnce, which fetches only while DataLoaded is false. The cache is not keyed by idSystem,
 * so it serves the first system that was loaded until Reset clears the flag.
 */
using ElvoTor.DataModel;
using ElvoTor.Services.Base;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.Notifications;
using ElvoTor.Types.UI;
using ElvoTor.Utils.DependencyInjection;
using System.Collections.ObjectModel;

namespace ElvoTor.Services
{
    public class RevalidatedKeysNotificationsService : DataServiceBase<RevalidatedKeyNotification, int>, IRevalidatedKeysNotificationsService
    {
        private IRevalidatedKeysNotificationsTransceiver _transceiver;
        public RevalidatedKeysNotificationsService() : base(ListEntityType.RevalidatedKeysNotifications)
        { }

        /// <summary>
        /// Resolved from ServiceLocator on first access and then reused through _transceiver.
        /// </summary>
        private IRevalidatedKeysNotificationsTransceiver Transceiver
        {
            get
            {
                if (_transceiver == null)
                {
                    _transceiver = ServiceLocator.Current.GetService<IRevalidatedKeysNotificationsTransceiver>();
                }
                return _transceiver;
            }
        }

        public ObservableCollection<RevalidatedKeyNotification> GetRevalidatedKeysNotifications(int idSystem)
        {
            LoadDataOnce(idSystem);
            return Entities;
        }

        public int CountNotifications(int idSystem)
        {
            LoadDataOnce(idSystem);
            return Entities.Count;
        }

        /// <summary>
        /// Counts the cached entries whose Status is New. For example, four entries with one New
        /// give 1.
        /// </summary>
        public int CountNewNotifications(int idSystem)
        {
            LoadDataOnce(idSystem);

            int count = Entities.Count;
            int newCount = 0;
            for (int i = 0; i < count; i++)
            {
                if (Entities[i].Status == NotificationStatus.New)
                {
                    newCount += 1;
                }
            }

            return newCount;
        }

        /// <summary>
        /// The load runs before the add, so the later clear-and-refill in LoadDataOnce cannot
        /// remove the new entry. The entry is added to the list before the transceiver call.
        /// </summary>
        public void CreateRevalidatedKeyNotification(RevalidatedKeyNotification notification)
        {
            LoadDataOnce(notification.IDSystem);

            this.AddEntity(notification);

            this.Transceiver.CreateRevalidatedKeyNotification(notification);
        }

        /// <summary>
        /// DataLoaded is kept, so after this call reads return the empty list without fetching
        /// again.
        /// </summary>
        public void DeleteRevalidatedKeyNotifications(int idSystem)
        {
            this.ClearEntities();

            this.Transceiver.DeleteRevalidatedKeysNotificationsBySystem(idSystem);
        }

        /// <summary>
        /// idSystem is not used. The next read fetches again.
        /// </summary>
        public void Reset(int idSystem)
        {
            DataLoaded = false;
            ClearEntities();
        }

        /// <summary>
        /// LoadingData is true only during the fetch and is reset in finally. A transceiver
        /// exception propagates and leaves DataLoaded false, so the next call retries. The list is
        /// cleared first so that a refill does not duplicate entries.
        /// </summary>
        private void LoadDataOnce(int idSystem)
        {
            if (DataLoaded) { return; }
            try
            {
                LoadingData = true;

                var entities = Transceiver.GetRevalidatedKeysNotificationsBySystem(idSystem);
                int count = entities.Count;

                ClearEntities();
                for (int i = 0; i < count; i++)
                {
                    AddEntity(entities[i]);
                }

                DataLoaded = true;
            }
            finally
            {
                LoadingData = false;
            }
        }
    }
}
