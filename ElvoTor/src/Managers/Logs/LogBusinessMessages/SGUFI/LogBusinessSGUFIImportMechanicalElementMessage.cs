/*
 * Builds a business log record for importing a mechanical element. The caller supplies the system
 * number, the entity type and the action.
 */
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Base;
using ElvoTor.Managers.Logs.Types;
using System;

namespace ElvoTor.Managers.Logs.LogBusinessMessages.SGUFI
{
    public class LogBusinessSGUFIImportMechanicalElementMessage : LogBusinessBaseMessage
    {
        /// <summary>
        /// The element is identified through EntityMechanicalID. This is the only identifier field
        /// that this class sets, so EntityID and EntityCustomID remain unassigned here.
        /// </summary>
        public LogBusinessSGUFIImportMechanicalElementMessage(LogBusinessUserInformation userInfo, String systemNumber, String methodName, LogBusinessEntityType entityType, LogBusinessMechanicalEntityIDInformation entityMechanicalID, LogBusinessAction action)
        {
            SystemNumber = systemNumber;
            UserInformation = userInfo;
            MethodName = methodName;
            EntityType = entityType;
            EntityMechanicalID = entityMechanicalID;
            Action = action;
        }
    }
}
