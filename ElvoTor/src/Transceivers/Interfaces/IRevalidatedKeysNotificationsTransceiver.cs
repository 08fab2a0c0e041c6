/*
 * Logs revalidated key notifications that are only created, read per system and cleared per
 * system. They are never updated or marked seen.
 */
using System.Collections.ObjectModel;

using ElvoTor.DataModel;

namespace ElvoTor.Transceivers.Interfaces
{
	public interface IRevalidatedKeysNotificationsTransceiver
	{
		ObservableCollection<RevalidatedKeyNotification> GetRevalidatedKeysNotificationsBySystem(int idSystem);

		void CreateRevalidatedKeyNotification(RevalidatedKeyNotification notification);

		void DeleteRevalidatedKeysNotificationsBySystem(int idSystem);
	}
}
