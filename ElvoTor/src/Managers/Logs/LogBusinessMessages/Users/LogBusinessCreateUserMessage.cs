/*
 * Builds a business log record for creating a user, fixing the entity type to User and the action
 * to Create.
 */
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Base;
using ElvoTor.Managers.Logs.Types;
using System;

namespace ElvoTor.Managers.Logs.LogBusinessMessages.Users
{
    public class LogBusinessCreateUserMessage : LogBusinessBaseMessage
    {
        /// <summary>
        /// The new user is identified through EntityCustomID, while userInfo describes the acting
        /// user who performed the creation.
        /// </summary>
        public LogBusinessCreateUserMessage(LogBusinessUserInformation userInfo, LogBusinessCustomEntityIDInformation customEntityID, String methodName)
        {
            UserInformation = userInfo;
            EntityCustomID = customEntityID;
            MethodName = methodName;
            EntityType = LogBusinessEntityType.User;
            Action = LogBusinessAction.Create;
        }
    }
}
