/*
 * Declares per-system handling of received controller task notifications: counts of all and of new
 * notifications, listing, deletion and Reset by system ID, plus creation from a notification
 * object. Every member except DataLoaded and the create method takes an idSystem.
 */
using ElvoTor.DataModel;
using ElvoTor.Services.Base;
using System.Collections.ObjectModel;

namespace ElvoTor.Services.Interfaces
{
    /// <summary>
    /// Describes a service object for the controller task received notifications
    /// </summary>
    public interface IControllerTaskReceivedNotificationsService
    {
        bool DataLoaded { get; }

        int CountNotifications(int idSystem);

        int CountNewNotifications(int idSystem);

        ObservableCollection<ControllerTaskReceivedNotification> GetControllerTaskReceivedNotifications(int idSystem);
        void CreateControllerTaskReceivedNotification(ControllerTaskReceivedNotification notification);

        void DeleteControllerTaskReceivedNotifications(int idSystem);

        void Reset(int idSystem); 
    }
}
