/*
 * Builds a business log record for migrating an entity, with the action fixed to MigrateSystem
 * while the caller supplies the entity type.
 */
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Base;
using ElvoTor.Managers.Logs.Types;
using System;

namespace ElvoTor.Managers.Logs.LogBusinessMessages.SGUFI
{
    public class LogBusinessSGUFIMigrateEntityMessage : LogBusinessBaseMessage
    {
        /// <summary>
        /// The entity is identified through EntityCustomID. This constructor assigns the same
        /// fields as the person migrate message.
        /// </summary>
        public LogBusinessSGUFIMigrateEntityMessage(LogBusinessUserInformation userInfo, String systemNumber, String methodName, LogBusinessEntityType entityType, LogBusinessCustomEntityIDInformation customID)
        {
            SystemNumber = systemNumber;
            UserInformation = userInfo;
            MethodName = methodName;
            EntityType = entityType;
            EntityCustomID = customID;
            Action = LogBusinessAction.MigrateSystem;
        }
    }
}
