/*
 * Builds a business log record for editing a person. The entity type and the action are both taken
 * from the caller unchanged.
 */
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Base;
using ElvoTor.Managers.Logs.Types;
using System;

namespace ElvoTor.Managers.Logs.LogBusinessMessages.Persons
{
    public class LogBusinessEditPersonMessage : LogBusinessBaseMessage
    {
        /// <summary>
        /// This constructor assigns the same fields as the delete and update person messages, so
        /// the recorded action is the only thing that tells these records apart.
        /// </summary>
        public LogBusinessEditPersonMessage(LogBusinessUserInformation userInfo, LogBusinessCustomEntityIDInformation customEntityID, String methodName, LogBusinessEntityType entityType, LogBusinessAction action)
        {
            UserInformation = userInfo;
            EntityCustomID = customEntityID;
            MethodName = methodName;
            EntityType = entityType;
            Action = action;
        }
    }
}
