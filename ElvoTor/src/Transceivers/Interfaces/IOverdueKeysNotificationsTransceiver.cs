/*
 * Has the same shape as the overdue employee and visitor contracts: read per system, create, mark
 * a system's notifications as seen, and delete one, per system or all.
 */
using System.Collections.ObjectModel;

using ElvoTor.DataModel;

namespace ElvoTor.Transceivers.Interfaces
{
	public interface IOverdueKeysNotificationsTransceiver
	{
		ObservableCollection<OverdueKeyNotification> GetOverdueKeysNotificationsBySystem(int idSystem);

		void CreateOverdueKeyNotification(OverdueKeyNotification notification);

		void SetOverdueKeyNotificationsAsSeen(int idSystem);

		void DeleteOverdueKeysNotificationsBySystem(int idSystem);

		void DeleteOverdueKeyNotification(OverdueKeyNotification notification);

		void DeleteOverdueKeyNotifications();
	}
}
