/*
 * Builds a business log record for copying an electronic key, fixing the entity type to
 * ElectronicKey and the action to CopyElectronicKey.
 */
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Base;
using ElvoTor.Managers.Logs.Types;
using System;

namespace ElvoTor.Managers.Logs.LogBusinessMessages.Keys
{
    public class LogBusinessElectronicKeyCopiedMessage : LogBusinessBaseMessage
    {
        /// <summary>
        /// The identifier comes before the method name in this signature, unlike the cylinder
        /// messages, and no system number is recorded.
        /// </summary>
        public LogBusinessElectronicKeyCopiedMessage(LogBusinessUserInformation userInfo, LogBusinessCLIQEntityIDInformation entityCLIQID, String methodName)
        {
            UserInformation = userInfo;
            EntityID = entityCLIQID;
            MethodName = methodName;
            EntityType = LogBusinessEntityType.ElectronicKey;
            Action = LogBusinessAction.CopyElectronicKey;
        }
    }
}
