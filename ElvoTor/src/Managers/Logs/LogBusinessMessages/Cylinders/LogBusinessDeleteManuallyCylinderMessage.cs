/*
 * Log message for a cylinder deleted by hand. It identifies the cylinder through mechanical ID
 * information, alongside the system number, user and calling method. The entity type comes from
 * the caller and the action is fixed to Delete.
 */
using System;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Base;
using ElvoTor.Managers.Logs.Types;

namespace ElvoTor.Managers.Logs.LogBusinessMessages.Cylinders
{
    public class LogBusinessDeleteManuallyCylinderMessage: LogBusinessBaseMessage
    {
        public LogBusinessDeleteManuallyCylinderMessage(LogBusinessUserInformation userInfo, string systemNumber, string methodName, LogBusinessEntityType entityType, LogBusinessMechanicalEntityIDInformation entityMechanicalID)
        {
            SystemNumber = systemNumber;
            UserInformation = userInfo;
            MethodName = methodName;
            EntityType = entityType;
            EntityMechanicalID = entityMechanicalID;
            Action = LogBusinessAction.Delete;
        }
    }
}
