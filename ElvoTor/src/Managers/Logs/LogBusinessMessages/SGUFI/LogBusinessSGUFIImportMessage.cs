/*
 * Builds a business log record for an import, with the system number, entity type and action all
 * supplied by the caller.
 */
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Base;
using ElvoTor.Managers.Logs.Types;
using System;

namespace ElvoTor.Managers.Logs.LogBusinessMessages.SGUFI
{
    public class LogBusinessSGUFIImportMessage : LogBusinessBaseMessage
    {
        /// <summary>
        /// The imported entity is identified through EntityID from a
        /// LogBusinessCLIQEntityIDInformation, in contrast to the custom and mechanical import
        /// variants.
        /// </summary>
        public LogBusinessSGUFIImportMessage(LogBusinessUserInformation userInfo, String systemNumber, String methodName, LogBusinessEntityType entityType, LogBusinessCLIQEntityIDInformation entityCLIQID, LogBusinessAction action)
        {
            SystemNumber = systemNumber;
            UserInformation = userInfo;
            MethodName = methodName;
            EntityType = entityType;
            EntityID = entityCLIQID;
            Action = action;
        }
    }
}
