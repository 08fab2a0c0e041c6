/*
 * Builds a business log record for returning an entity to the system, with the action fixed to
 * ReturnToSystem. Two constructor overloads differ only in the kind of identifier they accept.
 * Each overload fills exactly one of EntityMechanicalID or EntityID, and this class leaves the
 * other unassigned.
 */
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Base;
using ElvoTor.Managers.Logs.Types;
using System;

namespace ElvoTor.Managers.Logs.LogBusinessMessages.Cylinders
{
    public class LogBusinessReturnCylinderMessage : LogBusinessBaseMessage
    {
        /// <summary>
        /// C# picks this overload when the last argument's static type is
        /// LogBusinessMechanicalEntityIDInformation, and the identifier is stored in
        /// EntityMechanicalID.
        /// </summary>
        public LogBusinessReturnCylinderMessage(LogBusinessUserInformation userInfo, String systemNumber, String methodName, LogBusinessEntityType entityType, LogBusinessMechanicalEntityIDInformation entityMechanicalID)
        {
            SystemNumber = systemNumber;
            UserInformation = userInfo;
            MethodName = methodName;
            EntityType = entityType;
            EntityMechanicalID = entityMechanicalID;
            Action = LogBusinessAction.ReturnToSystem;
        }

        /// <summary>
        /// C# picks this overload for a LogBusinessCLIQEntityIDInformation identifier, which is
        /// stored in EntityID instead, so readers of the record must check both identifier fields.
        /// </summary>
        public LogBusinessReturnCylinderMessage(LogBusinessUserInformation userInfo, String systemNumber, String methodName, LogBusinessEntityType entityType, LogBusinessCLIQEntityIDInformation entityCLIQID)
        {
            SystemNumber = systemNumber;
            UserInformation = userInfo;
            MethodName = methodName;
            EntityType = entityType;
            EntityID = entityCLIQID;
            Action = LogBusinessAction.ReturnToSystem;
        }
    }
}
