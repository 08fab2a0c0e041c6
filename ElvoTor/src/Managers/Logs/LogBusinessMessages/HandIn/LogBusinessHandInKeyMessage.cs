/*
 * Builds business log records for handing in keys. Three classes share the same constructor shape
 * and the fixed HandIn action, and they differ only in the entity type they stamp. A caller
 * chooses the key kind by picking the class rather than by passing a type. Every variant
 * identifies the key through EntityCustomID and sets no system number.
 */
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Base;
using ElvoTor.Managers.Logs.Types;
using System;

namespace ElvoTor.Managers.Logs.LogBusinessMessages.HandIn
{
    /// <summary>
    /// Records a hand-in with entity type CKey.
    /// </summary>
    public class LogBusinessHandInCKeyMessage : LogBusinessBaseMessage
    {
        public LogBusinessHandInCKeyMessage(LogBusinessUserInformation userInfo, LogBusinessCustomEntityIDInformation customEntityID, String methodName)
        {
            UserInformation = userInfo;
            EntityCustomID = customEntityID;
            MethodName = methodName;
            EntityType = LogBusinessEntityType.CKey;
            Action = LogBusinessAction.HandIn;
        }
    }

    /// <summary>
    /// Identical to the class above except that the entity type is ElectronicKey.
    /// </summary>
    public class LogBusinessHandInElectronicKeyMessage : LogBusinessBaseMessage
    {
        public LogBusinessHandInElectronicKeyMessage(LogBusinessUserInformation userInfo, LogBusinessCustomEntityIDInformation customEntityID, String methodName)
        {
            UserInformation = userInfo;
            EntityCustomID = customEntityID;
            MethodName = methodName;
            EntityType = LogBusinessEntityType.ElectronicKey;
            Action = LogBusinessAction.HandIn;
        }
    }

    /// <summary>
    /// Identical to the class above except that the entity type is MechanicalKey. The key is still
    /// identified by a custom identifier, not by a LogBusinessMechanicalEntityIDInformation.
    /// </summary>
    public class LogBusinessHandInMechanicalKeyMessage : LogBusinessBaseMessage
    {
        public LogBusinessHandInMechanicalKeyMessage(LogBusinessUserInformation userInfo, LogBusinessCustomEntityIDInformation customEntityID, String methodName)
        {
            UserInformation = userInfo;
            EntityCustomID = customEntityID;
            MethodName = methodName;
            EntityType = LogBusinessEntityType.MechanicalKey;
            Action = LogBusinessAction.HandIn;
        }
    }
}
