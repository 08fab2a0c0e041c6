/*
 * Supplies the Schema-prefixed names of three procedures for controller task received
 * notifications: read and delete by system, and create one.
 */
using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
	public class ControllerTaskReceivedNotificationsStoredProcedureNames : StoredProcedureNamesBase
	{
        public ControllerTaskReceivedNotificationsStoredProcedureNames(string schema) : base(schema)
        {
        }

        /// <summary>
        /// The class offers no update or single-item delete, only per-system reads and deletes and
        /// single creates.
        /// </summary>
        public string GetControllerTaskReceivedNotificationsBySystem => Schema + "GetControllerTaskReceivedNotificationsBySystem";
        public string CreateControllerTaskReceivedNotification => Schema + "CreateControllerTaskReceivedNotification";
        public string DeleteControllerTaskReceivedNotificationsBySystem => Schema + "DeleteControllerTaskReceivedNotificationsBySystem";
    }
}
