/*
 * Builds a business log record for importing encrypted firmware. The system number, entity type
 * and action all come from the caller.
 */
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Base;
using ElvoTor.Managers.Logs.Types;
using System;

namespace ElvoTor.Managers.Logs.LogBusinessMessages.SGUFI
{
    public class LogBusinessSGUFIImportEncryptedFirmwareMessage : LogBusinessBaseMessage
    {
        /// <summary>
        /// The imported item is identified through EntityCustomID. The other two import messages
        /// use EntityMechanicalID and EntityID instead.
        /// </summary>
        public LogBusinessSGUFIImportEncryptedFirmwareMessage(LogBusinessUserInformation userInfo, String systemNumber, String methodName, LogBusinessEntityType entityType, LogBusinessCustomEntityIDInformation customID, LogBusinessAction action)
        {
            SystemNumber = systemNumber;
            UserInformation = userInfo;
            MethodName = methodName;
            EntityType = entityType;
            EntityCustomID = customID;
            Action = action;
        }
    }
}
