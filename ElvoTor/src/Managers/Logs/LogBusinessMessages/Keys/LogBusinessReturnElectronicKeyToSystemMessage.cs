/*
 * Builds a business log record for returning an electronic key to the system, fixing the entity
 * type to ElectronicKey and the action to ReturnToSystem.
 */
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Base;
using ElvoTor.Managers.Logs.Types;
using System;

namespace ElvoTor.Managers.Logs.LogBusinessMessages.Keys
{
    public class LogBusinessReturnElectronicKeyToSystemMessage : LogBusinessBaseMessage
    {
        /// <summary>
        /// This class uses the same action as the cylinder return message, so the entity type is
        /// what tells the two kinds of record apart.
        /// </summary>
        public LogBusinessReturnElectronicKeyToSystemMessage(LogBusinessUserInformation userInfo, LogBusinessCLIQEntityIDInformation entityCLIQID, String methodName)
        {
            UserInformation = userInfo;
            EntityID = entityCLIQID;
            MethodName = methodName;
            EntityType = LogBusinessEntityType.ElectronicKey;
            Action = LogBusinessAction.ReturnToSystem;
        }
    }
}
