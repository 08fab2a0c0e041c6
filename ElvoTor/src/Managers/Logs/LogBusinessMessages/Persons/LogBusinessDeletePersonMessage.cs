/*
 * Builds a business log record for deleting a person. Both the entity type and the action come
 * from the caller, so this class fixes neither.
 */
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Base;
using ElvoTor.Managers.Logs.Types;
using System;

namespace ElvoTor.Managers.Logs.LogBusinessMessages.Persons
{
    public class LogBusinessDeletePersonMessage : LogBusinessBaseMessage
    {
        /// <summary>
        /// A caller must pass the intended action explicitly, because the class name alone does not
        /// make the record show a delete.
        /// </summary>
        public LogBusinessDeletePersonMessage(LogBusinessUserInformation userInfo, LogBusinessCustomEntityIDInformation customEntityID, String methodName, LogBusinessEntityType entityType, LogBusinessAction action)
        {
            UserInformation = userInfo;
            EntityCustomID = customEntityID;
            MethodName = methodName;
            EntityType = entityType;
            Action = action;
        }
    }
}
