/*
 * Stores overdue visitor notifications per system. DeleteOverdueVisitorNotifications takes no
 * idSystem, while DeleteOverdueVisitorNotificationsBySystem takes one.
 */
using System.Collections.ObjectModel;

using ElvoTor.DataModel;

namespace ElvoTor.Transceivers.Interfaces
{
	public interface IOverdueVisitorsNotificationsTransceiver
	{
		ObservableCollection<OverdueVisitorNotification> GetOverdueVisitorsNotifications(int idSystem);

		void CreateOverdueVisitorNotification(OverdueVisitorNotification notification);

		void SetOverdueVisitorNotificationsAsSeen(int idSystem);

		void DeleteOverdueVisitorNotification(OverdueVisitorNotification notification);

		void DeleteOverdueVisitorNotifications();

        void DeleteOverdueVisitorNotificationsBySystem(int idSystem);
    }
}
