/*
 * Builds a business log record for creating a visitor, fixing the entity type to Visitor and the
 * action to Create.
 */
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Base;
using ElvoTor.Managers.Logs.Types;
using System;

namespace ElvoTor.Managers.Logs.LogBusinessMessages.Visitors
{
    public class LogBusinessCreateVisitorMessage : LogBusinessBaseMessage
    {
        /// <summary>
        /// Only the acting user, the custom identifier and the method name vary between calls. No
        /// system number is recorded.
        /// </summary>
        public LogBusinessCreateVisitorMessage(LogBusinessUserInformation userInfo, LogBusinessCustomEntityIDInformation customEntityID, String methodName)
        {
            UserInformation = userInfo;
            EntityCustomID = customEntityID;
            MethodName = methodName;
            EntityType = LogBusinessEntityType.Visitor;
            Action = LogBusinessAction.Create;
        }
    }
}
