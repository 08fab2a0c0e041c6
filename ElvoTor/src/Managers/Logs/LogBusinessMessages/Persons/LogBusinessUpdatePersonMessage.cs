/*
 * Builds a business log record for updating a person. Every field, including the entity type and
 * the action, is copied from the caller's arguments.
 */
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Base;
using ElvoTor.Managers.Logs.Types;
using System;

namespace ElvoTor.Managers.Logs.LogBusinessMessages.Persons
{
    public class LogBusinessUpdatePersonMessage : LogBusinessBaseMessage
    {
        /// <summary>
        /// The person is identified through EntityCustomID, and no system number or EntityID is
        /// assigned by this class.
        /// </summary>
        public LogBusinessUpdatePersonMessage(LogBusinessUserInformation userInfo, LogBusinessCustomEntityIDInformation customEntityID, String methodName, LogBusinessEntityType entityType, LogBusinessAction action)
        {
            UserInformation = userInfo;
            EntityCustomID = customEntityID;
            MethodName = methodName;
            EntityType = entityType;
            Action = action;
        }
    }
}
