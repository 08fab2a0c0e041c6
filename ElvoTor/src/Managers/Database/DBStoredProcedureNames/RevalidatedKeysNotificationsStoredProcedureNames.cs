/*
 * Supplies Schema-prefixed procedure names for revalidated key notifications: read and delete by
 * system, and create one.
 */
using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
	public class RevalidatedKeysNotificationsStoredProcedureNames : StoredProcedureNamesBase
	{
        public RevalidatedKeysNotificationsStoredProcedureNames(string schema) : base(schema)
        {
        }

        public string GetRevalidatedKeysNotificationsBySystem => Schema + "Get_RevalidatedKeysNotifications_BySystem";
        /// <summary>
        /// The text uses the singular Key while the other two names use Keys; each string must
        /// match the database name exactly.
        /// </summary>
        public string CreateRevalidatedKeyNotification => Schema + "Create_RevalidatedKeyNotification";
        public string DeleteRevalidatedKeysNotificationsBySystem => Schema + "Delete_RevalidatedKeysNotifications_BySystem";
    }
}
