/*
 * Declares overdue-key notifications per system. It offers all and new counts, a listing as raw
 * entities or as list adapters, creation, a bulk mark-as-seen, lookup by key type and key ID, and
 * single or bulk delete.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.OverdueKeyNotificationList;
using ElvoTor.Types.Notifications;
using System.Collections.ObjectModel;

namespace ElvoTor.Services.Interfaces
{
    public interface IOverdueKeysNotificationsService
    {
        bool DataLoaded { get; }

        int CountNotifications(int idSystem);

        int CountNewNotifications(int idSystem);

        ObservableCollection<OverdueKeyNotification> GetOverdueKeysNotificationsBySystem(int idSystem);

        ObservableCollection<OverdueKeyNotificationListAdapter> GetOverdueKeysNotificationListAdaptersBySystem(int idSystem);

        void CreateOverdueKeyNotification(OverdueKeyNotification notification);

        void SetOverdueKeyNotificationsAsSeen(int idSystem);

        void DeleteOverdueKeyNotification(OverdueKeyNotification notification);

        /// <summary>
        /// A key ID is paired with a NotificationKeyType, so the same ID can be looked up under
        /// different key types.
        /// </summary>
        OverdueKeyNotification GetOverdueKeyNotificationByID(int idSystem, NotificationKeyType keyType, int idKey);

        /// <summary>
        /// Takes no system ID, unlike the bulk delete in the employee and visitor notification
        /// services.
        /// </summary>
        void DeleteOverdueKeyNotifications();

        void Reset(int idSystem);
    }
}
