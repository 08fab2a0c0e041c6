/*
 * Holds a notification status and reminder time for one system, reporting each real value change
 * through Changed and fetching the owning system's data on demand.
 */
using ElvoTor.DataModel.Base;
using ElvoTor.Types.Notifications;
using ElvoTor.Utils.LazyFinders;
using System;

namespace ElvoTor.DataModel
{
	public class BackupReminderNotification : SystemIndexedEntity<int>
	{
		#region Status
		private NotificationStatus status;
		public NotificationStatus Status
		{
			get { return status; }
			set
			{
				if (status != value)
				{
					status = value;
					Changed(nameof(Status));
				}
			}
		}
		#endregion

		#region ReminderDateTime
		private DateTime reminderDateTime = DateTime.MinValue;
		public DateTime ReminderDateTime
		{
			get { return reminderDateTime; }
			set
			{
				if (reminderDateTime != value)
				{
					reminderDateTime = value;
					Changed(nameof(ReminderDateTime));
				}
			}
		}
		#endregion

		#region System
		private SystemData system;
		public SystemData System
		{
			get
			{
				// Looked up by IDSystem on first access and kept; a null result is not kept, so
				// the lookup runs again on the next read.
				if (system == null) { system = new SystemDataLazyFinder().Get(IDSystem); }
				return system;
			}
		}
		#endregion
	}
}
