/*
 * Log message for a deleted cylinder group. It stores the system number, user, calling method and
 * the group's custom entity ID; the entity type comes from the caller and the action is fixed to
 * Delete.
 */
using System;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Base;
using ElvoTor.Managers.Logs.Types;

namespace ElvoTor.Managers.Logs.LogBusinessMessages.CylinderGroups
{
    public class LogBusinessDeleteCylinderGroupMessage : LogBusinessBaseMessage
    {
        public LogBusinessDeleteCylinderGroupMessage(LogBusinessUserInformation userInfo, string systemNumber, string methodName, LogBusinessEntityType entityType, LogBusinessCustomEntityIDInformation customEntityID)
        {
            SystemNumber = systemNumber;
            UserInformation = userInfo;
            MethodName = methodName;
            EntityType = entityType;
            EntityCustomID = customEntityID;
            Action = LogBusinessAction.Delete;
        }
    }
}
