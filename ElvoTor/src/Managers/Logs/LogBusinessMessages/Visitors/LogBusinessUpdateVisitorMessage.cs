/*
 * Builds a business log record for updating a visitor, fixing the entity type to Visitor and the
 * action to Update.
 */
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Base;
using ElvoTor.Managers.Logs.Types;
using System;

namespace ElvoTor.Managers.Logs.LogBusinessMessages.Visitors
{
    public class LogBusinessUpdateVisitorMessage : LogBusinessBaseMessage
    {
        /// <summary>
        /// The visitor is identified through EntityCustomID, and this class sets neither EntityID
        /// nor SystemNumber.
        /// </summary>
        public LogBusinessUpdateVisitorMessage(LogBusinessUserInformation userInfo, LogBusinessCustomEntityIDInformation customEntityID, String methodName)
        {
            UserInformation = userInfo;
            EntityCustomID = customEntityID;
            MethodName = methodName;
            EntityType = LogBusinessEntityType.Visitor;
            Action = LogBusinessAction.Update;
        }
    }
}
