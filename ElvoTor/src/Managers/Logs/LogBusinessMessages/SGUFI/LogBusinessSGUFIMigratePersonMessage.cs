/*
 * Builds a business log record for migrating a person, with the action fixed to MigrateSystem and
 * the entity type supplied by the caller.
 */
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Base;
using ElvoTor.Managers.Logs.Types;
using System;

namespace ElvoTor.Managers.Logs.LogBusinessMessages.SGUFI
{
    public class LogBusinessSGUFIMigratePersonMessage : LogBusinessBaseMessage
    {
        /// <summary>
        /// The fields match the entity migrate message exactly, and nothing here forces the entity
        /// type to be a person kind.
        /// </summary>
        public LogBusinessSGUFIMigratePersonMessage(LogBusinessUserInformation userInfo, String systemNumber, String methodName, LogBusinessEntityType entityType, LogBusinessCustomEntityIDInformation customID)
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
