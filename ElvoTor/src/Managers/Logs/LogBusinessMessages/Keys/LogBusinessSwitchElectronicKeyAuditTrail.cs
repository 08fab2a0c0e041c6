/*
 * Builds a business log record for switching the audit trail of an electronic key, fixing the
 * entity type to ElectronicKey and the action to SwitchAuditTrail.
 */
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Base;
using ElvoTor.Managers.Logs.Types;
using System;

namespace ElvoTor.Managers.Logs.LogBusinessMessages.Keys
{
    public class LogBusinessSwitchElectronicKeyAuditTrail : LogBusinessBaseMessage
    {
        /// <summary>
        /// The cylinder audit-trail message uses a different action value, RequestSwitchAuditTrial,
        /// so the two kinds of record do not share an action.
        /// </summary>
        public LogBusinessSwitchElectronicKeyAuditTrail(LogBusinessUserInformation userInfo, LogBusinessCLIQEntityIDInformation entityCLIQID, String methodName)
        {
            UserInformation = userInfo;
            EntityID = entityCLIQID;
            MethodName = methodName;
            EntityType = LogBusinessEntityType.ElectronicKey;
            Action = LogBusinessAction.SwitchAuditTrail;
        }
    }
}
