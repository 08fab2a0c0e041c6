using System;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Base;
using ElvoTor.Managers.Logs.Types;

namespace ElvoTor.Managers.Logs.LogBusinessMessages.Cylinders
{
    /// <summary>
    /// Log message for a cylinder changed by hand. The mechanical constructor fills
    /// EntityMechanicalID and fixes the action to Update. The CLIQ constructor fills EntityID and
    /// takes the action from the caller.
    /// </summary>
    public class LogBusinessUpdateManuallyCylinderMessage : LogBusinessBaseMessage
    {

        public LogBusinessUpdateManuallyCylinderMessage(LogBusinessUserInformation userInfo, string systemNumber, string methodName, LogBusinessEntityType entityType, LogBusinessMechanicalEntityIDInformation entityMechanicalID)
        {
            SystemNumber = systemNumber;
            UserInformation = userInfo;
            MethodName = methodName;
            EntityType = entityType;
            EntityMechanicalID = entityMechanicalID;
            Action = LogBusinessAction.Update;
        }

        /// <summary>
        /// CLIQ overload: sets EntityID and uses the caller's action, so this class can also log
        /// CLIQ cylinder changes other than a plain Update.
        /// </summary>
        public LogBusinessUpdateManuallyCylinderMessage(LogBusinessUserInformation userInfo, string systemNumber, string methodName, LogBusinessEntityType entityType, LogBusinessCLIQEntityIDInformation entityCLIQID, LogBusinessAction action)
        {
            SystemNumber = systemNumber;
            UserInformation = userInfo;
            MethodName = methodName;
            EntityType = entityType;
            EntityID = entityCLIQID;
            Action = action;
        }
    }
}
