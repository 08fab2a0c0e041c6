/*
 * Builds a business log record for exporting a system, fixing the entity type to System and the
 * action to ExportSystem.
 */
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Base;
using ElvoTor.Managers.Logs.Types;
using System;

namespace ElvoTor.Managers.Logs.LogBusinessMessages.Export
{
    public class LogBusinessExportSystemMessage : LogBusinessBaseMessage
    {
        /// <summary>
        /// The exported system is identified through EntityCustomID rather than through the
        /// SystemNumber string that the system update and delete messages use.
        /// </summary>
        public LogBusinessExportSystemMessage(LogBusinessUserInformation userInfo, LogBusinessCustomEntityIDInformation customEntityID, String methodName)
        {
            UserInformation = userInfo;
            MethodName = methodName;
            EntityCustomID = customEntityID;
            EntityType = LogBusinessEntityType.System;
            Action = LogBusinessAction.ExportSystem;
        }
    }
}
