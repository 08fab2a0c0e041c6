/*
 * Builds a business log record for a request to reprogram an entity, copying the caller's
 * arguments into the inherited fields and fixing the action to RequestReprogramming.
 */
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Base;
using ElvoTor.Managers.Logs.Types;
using System;

namespace ElvoTor.Managers.Logs.LogBusinessMessages.Cylinders
{
    public class LogBusinessRequestCylinderReprogramming : LogBusinessBaseMessage
    {
        /// <summary>
        /// The entity type comes from the caller rather than being fixed here, and the entity is
        /// identified by a LogBusinessCLIQEntityIDInformation stored in EntityID.
        /// </summary>
        public LogBusinessRequestCylinderReprogramming(LogBusinessUserInformation userInfo, String systemNumber, String methodName, LogBusinessEntityType entityType, LogBusinessCLIQEntityIDInformation entityCLIQID)
        {
            SystemNumber = systemNumber;
            UserInformation = userInfo;
            MethodName = methodName;
            EntityType = entityType;
            EntityID = entityCLIQID;
            Action = LogBusinessAction.RequestReprogramming;
        }
    }
}
