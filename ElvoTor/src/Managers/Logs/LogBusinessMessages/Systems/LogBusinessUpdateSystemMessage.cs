/*
 * Builds a business log record for updating a system, with both the entity type and the action
 * taken from the caller.
 */
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Base;
using ElvoTor.Managers.Logs.Types;
using System;

namespace ElvoTor.Managers.Logs.LogBusinessMessages.Systems
{
    public class LogBusinessUpdateSystemMessage : LogBusinessBaseMessage
    {
        /// <summary>
        /// This constructor assigns the same fields as the delete system message. The system number
        /// is the only identifier that it records.
        /// </summary>
        public LogBusinessUpdateSystemMessage(LogBusinessUserInformation userInfo, String systemNumber, String methodName, LogBusinessEntityType entityType, LogBusinessAction action)
        {
            SystemNumber = systemNumber;
            UserInformation = userInfo;
            MethodName = methodName;
            EntityType = entityType;
            Action = action;
        }
    }
}
