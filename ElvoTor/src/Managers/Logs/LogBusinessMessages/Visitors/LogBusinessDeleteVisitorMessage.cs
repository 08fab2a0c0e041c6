/*
 * Builds a business log record for deleting a visitor, fixing the entity type to Visitor and the
 * action to Delete.
 */
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Base;
using ElvoTor.Managers.Logs.Types;
using System;

namespace ElvoTor.Managers.Logs.LogBusinessMessages.Visitors
{
    public class LogBusinessDeleteVisitorMessage : LogBusinessBaseMessage
    {
        /// <summary>
        /// This constructor assigns the same fields as the create and update visitor messages, and
        /// differs from them only in the fixed action.
        /// </summary>
        public LogBusinessDeleteVisitorMessage(LogBusinessUserInformation userInfo, LogBusinessCustomEntityIDInformation customEntityID, String methodName)
        {
            UserInformation = userInfo;
            EntityCustomID = customEntityID;
            MethodName = methodName;
            EntityType = LogBusinessEntityType.Visitor;
            Action = LogBusinessAction.Delete;
        }
    }
}
