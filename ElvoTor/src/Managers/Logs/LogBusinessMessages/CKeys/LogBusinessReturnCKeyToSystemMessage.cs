/*
 * Log message for a CKey returned to its system. It stores the user, the key's CLIQ identity as
 * EntityID and the calling method; entity type CKey and action ReturnToSystem are fixed.
 */
using System;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Base;
using ElvoTor.Managers.Logs.Types;

namespace ElvoTor.Managers.Logs.LogBusinessMessages.CKeys
{
    public class LogBusinessReturnCKeyToSystemMessage : LogBusinessBaseMessage
    {
        public LogBusinessReturnCKeyToSystemMessage(LogBusinessUserInformation userInfo, LogBusinessCLIQEntityIDInformation entityCLIQID, string methodName)
        {
            UserInformation = userInfo;
            EntityID = entityCLIQID;
            MethodName = methodName;
            EntityType = LogBusinessEntityType.CKey;
            Action = LogBusinessAction.ReturnToSystem;
        }
    }
}
