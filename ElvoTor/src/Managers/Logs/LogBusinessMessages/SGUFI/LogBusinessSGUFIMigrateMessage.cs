/*
 * Builds a business log record for a migration, with the action fixed to MigrateSystem and the
 * entity type taken from the caller.
 */
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Base;
using ElvoTor.Managers.Logs.Types;
using System;

namespace ElvoTor.Managers.Logs.LogBusinessMessages.SGUFI
{
    public class LogBusinessSGUFIMigrateMessage : LogBusinessBaseMessage
    {
        /// <summary>
        /// This is the only migrate message that identifies the entity through EntityID rather than
        /// EntityCustomID.
        /// </summary>
        public LogBusinessSGUFIMigrateMessage(LogBusinessUserInformation userInfo, String systemNumber, String methodName, LogBusinessEntityType entityType, LogBusinessCLIQEntityIDInformation entityCLIQID)
        {
            SystemNumber = systemNumber;
            UserInformation = userInfo;
            MethodName = methodName;
            EntityType = entityType;
            EntityID = entityCLIQID;
            Action = LogBusinessAction.MigrateSystem;
        }
    }
}
