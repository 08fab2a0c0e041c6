/*
 * Stores overdue employee notifications per system and can mark all of a system's notifications as
 * seen in one call. It deletes one notification, one system's notifications, or every
 * notification.
 */
using System.Collections.ObjectModel;

using ElvoTor.DataModel;

namespace ElvoTor.Transceivers.Interfaces
{
	public interface IOverdueEmployeesNotificationsTransceiver
	{
		ObservableCollection<OverdueEmployeeNotification> GetOverdueEmployeesNotifications(int idSystem);

		void CreateOverdueEmployeeNotification(OverdueEmployeeNotification notification);

		void SetOverdueEmployeeNotificationsAsSeen(int idSystem);

		void DeleteOverdueEmployeeNotification(OverdueEmployeeNotification notification);

		void DeleteOverdueEmployeeNotificationsBySystem(int idSystem);

		void DeleteOverdueEmployeeNotifications();
	}
}
