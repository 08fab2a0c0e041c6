/*
 * Builds a business log record for marking an entity as lost, with the action fixed to SetAsLost.
 * As with the return message, two overloads accept either a mechanical identifier or a
 * LogBusinessCLIQEntityIDInformation. Each overload sets only the matching identifier field.
 */
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Base;
using ElvoTor.Managers.Logs.Types;
using System;

namespace ElvoTor.Managers.Logs.LogBusinessMessages.Cylinders
{
    public class LogBusinessSetCylinderAsLostMessage : LogBusinessBaseMessage
    {
        /// <summary>
        /// The mechanical variant stores its identifier in EntityMechanicalID, and the entity type
        /// is whatever the caller passes.
        /// </summary>
        public LogBusinessSetCylinderAsLostMessage(LogBusinessUserInformation userInfo, String systemNumber, String methodName, LogBusinessEntityType entityType, LogBusinessMechanicalEntityIDInformation entityMechanicalID)
        {
            SystemNumber = systemNumber;
            UserInformation = userInfo;
            MethodName = methodName;
            EntityType = entityType;
            EntityMechanicalID = entityMechanicalID;
            Action = LogBusinessAction.SetAsLost;
        }

        /// <summary>
        /// The LogBusinessCLIQEntityIDInformation variant stores its identifier in EntityID, so a
        /// lost record carries its identifier in one field or the other depending on the overload
        /// used.
        /// </summary>
        public LogBusinessSetCylinderAsLostMessage(LogBusinessUserInformation userInfo, String systemNumber, String methodName, LogBusinessEntityType entityType, LogBusinessCLIQEntityIDInformation entityCLIQID)
        {
            SystemNumber = systemNumber;
            UserInformation = userInfo;
            MethodName = methodName;
            EntityType = entityType;
            EntityID = entityCLIQID;
            Action = LogBusinessAction.SetAsLost;
        }
    }
}
