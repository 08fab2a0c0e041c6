/*
 * Builds a business log record for changes to a key group. The entity type is fixed to KeyGroup,
 * but the caller chooses the action.
 */
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Base;
using ElvoTor.Managers.Logs.Types;
using System;

namespace ElvoTor.Managers.Logs.LogBusinessMessages.Keys
{
    public class LogBusinessUpdateKeyGroupMessage : LogBusinessBaseMessage
    {
        /// <summary>
        /// The group is identified through EntityID. Apart from the entity type, this class assigns
        /// the same fields as the electronic key update message.
        /// </summary>
        public LogBusinessUpdateKeyGroupMessage(LogBusinessUserInformation userInfo, LogBusinessCLIQEntityIDInformation entityCLIQID, String methodName, LogBusinessAction action)
        {
            UserInformation = userInfo;
            EntityID = entityCLIQID;
            MethodName = methodName;
            EntityType = LogBusinessEntityType.KeyGroup;
            Action = action;
        }
    }
}
