/*
 * Builds a business log record for updating a manually managed key, with the action fixed to
 * Update and the key identified through EntityMechanicalID.
 */
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Base;
using ElvoTor.Managers.Logs.Types;
using System;

namespace ElvoTor.Managers.Logs.LogBusinessMessages.Keys
{
    public class LogBusinessUpdateManuallyKeyMessage : LogBusinessBaseMessage
    {
        /// <summary>
        /// Both the system number and the entity type come from the caller. Only the action
        /// distinguishes this record from the manual create and delete messages.
        /// </summary>
        public LogBusinessUpdateManuallyKeyMessage(LogBusinessUserInformation userInfo, String systemNumber, String methodName, LogBusinessEntityType entityType, LogBusinessMechanicalEntityIDInformation entityMechanicalID)
        {
            SystemNumber = systemNumber;
            UserInformation = userInfo;
            MethodName = methodName;
            EntityType = entityType;
            EntityMechanicalID = entityMechanicalID;
            Action = LogBusinessAction.Update;
        }
    }
}
