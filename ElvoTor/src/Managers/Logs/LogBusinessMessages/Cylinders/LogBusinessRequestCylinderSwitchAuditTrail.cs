/*
 * Builds a business log record for a request to switch the audit trail of a cylinder, with both
 * the entity type and the action fixed by the constructor.
 */
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Base;
using ElvoTor.Managers.Logs.Types;
using System;

namespace ElvoTor.Managers.Logs.LogBusinessMessages.Cylinders
{
    public class LogBusinessRequestCylinderSwitchAuditTrail : LogBusinessBaseMessage
    {
        /// <summary>
        /// Unlike the reprogramming message, there is no entity type parameter: EntityType is
        /// always Cylinder, and the identifier goes into EntityID.
        /// </summary>
        public LogBusinessRequestCylinderSwitchAuditTrail(LogBusinessUserInformation userInfo, String systemNumber, String methodName, LogBusinessCLIQEntityIDInformation entityCLIQID)
        {
            SystemNumber = systemNumber;
            UserInformation = userInfo;
            MethodName = methodName;
            EntityType = LogBusinessEntityType.Cylinder;
            EntityID = entityCLIQID;
            Action = LogBusinessAction.RequestSwitchAuditTrial;
        }
    }
}
