/*
 * Builds a business log record for deleting a system, with both the entity type and the action
 * taken from the caller.
 */
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Base;
using ElvoTor.Managers.Logs.Types;
using System;

namespace ElvoTor.Managers.Logs.LogBusinessMessages.Systems
{
    public class LogBusinessDeleteSystemMessage : LogBusinessBaseMessage
    {
        /// <summary>
        /// No entity identifier of any kind is set here, so the system number is the record's only
        /// identifier.
        /// </summary>
        public LogBusinessDeleteSystemMessage(LogBusinessUserInformation userInfo, String systemNumber, String methodName, LogBusinessEntityType entityType, LogBusinessAction action)
        {
            SystemNumber = systemNumber;
            UserInformation = userInfo;
            MethodName = methodName;
            EntityType = entityType;
            Action = action;
        }
    }
}
