/*
 * Builds a business log record for changes to an electronic key. The entity type is fixed to
 * ElectronicKey, but the caller chooses the action.
 */
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Base;
using ElvoTor.Managers.Logs.Types;
using System;

namespace ElvoTor.Managers.Logs.LogBusinessMessages.Keys
{
    public class LogBusinessUpdateElectronicKeyMessage : LogBusinessBaseMessage
    {
        /// <summary>
        /// Because the action is a parameter, one class covers several kinds of electronic key
        /// change, and the recorded action is whatever the caller passes.
        /// </summary>
        public LogBusinessUpdateElectronicKeyMessage(LogBusinessUserInformation userInfo, LogBusinessCLIQEntityIDInformation entityCLIQID, String methodName, LogBusinessAction action)
        {
            UserInformation = userInfo;
            EntityID = entityCLIQID;
            MethodName = methodName;
            EntityType = LogBusinessEntityType.ElectronicKey;
            Action = action;
        }
    }
}
