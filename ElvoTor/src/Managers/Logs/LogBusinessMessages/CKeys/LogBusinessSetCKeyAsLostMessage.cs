/*
 * Log message for a CKey marked as lost. It stores the user, the key's CLIQ identity and the
 * calling method, with entity type CKey and action SetAsLost fixed.
 */
using System;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Base;
using ElvoTor.Managers.Logs.Types;

namespace ElvoTor.Managers.Logs.LogBusinessMessages.CKeys
{
    public class LogBusinessSetCKeyAsLostMessage : LogBusinessBaseMessage
    {
        public LogBusinessSetCKeyAsLostMessage(LogBusinessUserInformation userInfo, LogBusinessCLIQEntityIDInformation entityCLIQID, string methodName)
        {
            UserInformation = userInfo;
            EntityID = entityCLIQID;
            MethodName = methodName;
            EntityType = LogBusinessEntityType.CKey;
            Action = LogBusinessAction.SetAsLost;
        }
    }
}
