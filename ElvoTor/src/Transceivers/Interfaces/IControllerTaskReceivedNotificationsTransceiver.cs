/*
 * Stores controller task received notifications with only a create, a read of all notifications of
 * a system and a delete of all notifications of a system. There is no update and no single delete.
 */
using System.Collections.ObjectModel;

using ElvoTor.DataModel;

namespace ElvoTor.Transceivers.Interfaces
{
	public interface IControllerTaskReceivedNotificationsTransceiver
	{
		ObservableCollection<ControllerTaskReceivedNotification> GetControllerTaskReceivedNotificationsBySystem(int idSystem);

		void CreateControllerTaskReceivedNotification(ControllerTaskReceivedNotification notification);

		void DeleteControllerTaskReceivedNotificationsBySystem(int idSystem);
	}
}
