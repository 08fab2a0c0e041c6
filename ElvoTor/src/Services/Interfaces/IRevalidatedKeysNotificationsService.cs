/*
 * Declares revalidated-key notifications per system. It offers all and new counts, a listing,
 * creation and a bulk delete. There is no mark-as-seen or single delete.
 */
using ElvoTor.DataModel;
using System.Collections.ObjectModel;

namespace ElvoTor.Services.Interfaces
{
    public interface IRevalidatedKeysNotificationsService
    {
        bool DataLoaded { get; }

        int CountNotifications(int idSystem);

        int CountNewNotifications(int idSystem);

        ObservableCollection<RevalidatedKeyNotification> GetRevalidatedKeysNotifications(int idSystem);

        void CreateRevalidatedKeyNotification(RevalidatedKeyNotification notification);

        void DeleteRevalidatedKeyNotifications(int idSystem);

        void Reset(int idSystem);
    }
}
