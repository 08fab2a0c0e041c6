/*
 * Keeps the controller-task-received notifications of a system in the base class entity list and
 * forwards creation and deletion to a transceiver. The list, both counts and creation first call
 * LoadDataOnce, which fetches from the transceiver only while DataLoaded is false, so later calls
 * are answered from memory. DataLoaded does not record which idSystem was loaded, so a call for
 * another system gets the cached list until Reset clears the flag.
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
    public class ControllerTaskReceivedNotificationsService : DataServiceBase<ControllerTaskReceivedNotification, int>, IControllerTaskReceivedNotificationsService
    {
        private IControllerTaskReceivedNotificationsTransceiver _transceiver;
        public ControllerTaskReceivedNotificationsService() : base(ListEntityType.ControllerTaskReceivedNotifications)
        { }

        /// <summary>
        /// Resolved from ServiceLocator on first access and then kept in _transceiver, so later
        /// calls reuse the same instance.
        /// </summary>
        private IControllerTaskReceivedNotificationsTransceiver Transceiver
        {
            get
            {
                if (_transceiver == null)
                {
                    _transceiver = ServiceLocator.Current.GetService<IControllerTaskReceivedNotificationsTransceiver>();
                }
                return _transceiver;
            }
        }

        public ObservableCollection<ControllerTaskReceivedNotification> GetControllerTaskReceivedNotifications(int idSystem)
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
        /// Scans the cached list and counts the entries whose Status is New. For example, five
        /// notifications with two marked New give 2.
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
        /// Loading first means the later clear-and-refill in LoadDataOnce cannot run after this add
        /// and drop the new entry from the list.
        /// </summary>
        public void CreateControllerTaskReceivedNotification(ControllerTaskReceivedNotification notification)
        {
            LoadDataOnce(notification.IDSystem);

            this.AddEntity(notification);

            this.Transceiver.CreateControllerTaskReceivedNotification(notification);
        }

        /// <summary>
        /// Only the list is cleared; DataLoaded stays as it was, so later reads return the empty
        /// list without fetching again.
        /// </summary>
        public void DeleteControllerTaskReceivedNotifications(int idSystem)
        {
            this.ClearEntities();

            this.Transceiver.DeleteControllerTaskReceivedNotificationsBySystem(idSystem);
        }

        /// <summary>
        /// The idSystem argument is not used. Clearing DataLoaded makes the next read fetch again.
        /// </summary>
        public void Reset(int idSystem)
        {
            DataLoaded = false;
            ClearEntities();
        }

        /// <summary>
        /// LoadingData is true only during the fetch and is reset in finally. If the transceiver
        /// throws, the exception propagates and DataLoaded stays false, so the next call tries
        /// again. The list is cleared before refilling so that entries are not added twice.
        /// </summary>
        private void LoadDataOnce(int idSystem)
        {
            if (DataLoaded) {return;}
            try
            {
                LoadingData = true;

                var entities = Transceiver.GetControllerTaskReceivedNotificationsBySystem(idSystem);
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
