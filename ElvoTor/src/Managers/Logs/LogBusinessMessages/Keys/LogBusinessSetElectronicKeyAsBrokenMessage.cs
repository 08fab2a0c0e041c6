/*
 * Builds a business log record for marking an electronic key as broken, fixing the entity type to
 * ElectronicKey and the action to SetAsBroken.
 */
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Base;
using ElvoTor.Managers.Logs.Types;
using System;

namespace ElvoTor.Managers.Logs.LogBusinessMessages.Keys
{
    public class LogBusinessSetElectronicKeyAsBrokenMessage : LogBusinessBaseMessage
    {
        /// <summary>
        /// The key is identified through EntityID from a LogBusinessCLIQEntityIDInformation, and no
        /// system number is assigned.
        /// </summary>
        public LogBusinessSetElectronicKeyAsBrokenMessage(LogBusinessUserInformation userInfo, LogBusinessCLIQEntityIDInformation entityCLIQID, String methodName)
        {
            UserInformation = userInfo;
            EntityID = entityCLIQID;
            MethodName = methodName;
            EntityType = LogBusinessEntityType.ElectronicKey;
            Action = LogBusinessAction.SetAsBroken;
        }
    }
}
