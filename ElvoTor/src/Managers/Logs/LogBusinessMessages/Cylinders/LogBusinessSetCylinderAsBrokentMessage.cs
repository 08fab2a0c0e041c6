/*
 * Log message for a cylinder marked as broken, with the action always SetAsBroken. There are two
 * constructors: one fills EntityMechanicalID for mechanical cylinders, the other fills EntityID
 * with a CLIQ identity. Each sets only one of the two ID properties.
 */
using System;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Base;
using ElvoTor.Managers.Logs.Types;

namespace ElvoTor.Managers.Logs.LogBusinessMessages.Cylinders
{
    public class LogBusinessSetCylinderAsBrokentMessage : LogBusinessBaseMessage
    {
        public LogBusinessSetCylinderAsBrokentMessage(LogBusinessUserInformation userInfo, string systemNumber, string methodName, LogBusinessEntityType entityType, LogBusinessMechanicalEntityIDInformation entityMechanicalID)
        {
            SystemNumber = systemNumber;
            UserInformation = userInfo;
            MethodName = methodName;
            EntityType = entityType;
            EntityMechanicalID = entityMechanicalID;
            Action = LogBusinessAction.SetAsBroken;
        }

        /// <summary>
        /// CLIQ overload: sets EntityID instead of EntityMechanicalID; all other fields and the
        /// action match the mechanical constructor.
        /// </summary>
        public LogBusinessSetCylinderAsBrokentMessage(LogBusinessUserInformation userInfo, string systemNumber, string methodName, LogBusinessEntityType entityType, LogBusinessCLIQEntityIDInformation entityCLIQID)
        {
            SystemNumber = systemNumber;
            UserInformation = userInfo;
            MethodName = methodName;
            EntityType = entityType;
            EntityID = entityCLIQID;
            Action = LogBusinessAction.SetAsBroken;
        }
    }
}
