/*
 * Builds a business log record for changes to a remote PD. Every field, including the entity type
 * and the action, comes from the caller.
 */
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Base;
using ElvoTor.Managers.Logs.Types;
using System;

namespace ElvoTor.Managers.Logs.LogBusinessMessages.RemotePDs
{
    public class LogBusinessUpdateRemotePDMessage : LogBusinessBaseMessage
    {
        /// <summary>
        /// The system number is recorded together with an EntityID identifier, so the record ties
        /// the entity to a specific system.
        /// </summary>
        public LogBusinessUpdateRemotePDMessage(LogBusinessUserInformation userInfo, String systemNumber, String methodName, LogBusinessEntityType entityType, LogBusinessCLIQEntityIDInformation entityCLIQID, LogBusinessAction action)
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
