/*
 * Builds a hand-out log message for a CKey. It fills the user, custom entity ID and method name,
 * and fixes the entity type to CKey and the action to HandOut. All other parts stay at the base
 * defaults.
 */
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Base;
using ElvoTor.Managers.Logs.Types;

namespace ElvoTor.Managers.Logs.LogBusinessMessages.HandOut
{
    public class LogBusinessHandOutCKeyMessage: LogBusinessBaseMessage
    {
        public LogBusinessHandOutCKeyMessage(LogBusinessUserInformation userInfo, LogBusinessCustomEntityIDInformation customEntityID, string methodName)
        {
            UserInformation = userInfo;
            EntityCustomID = customEntityID;
            MethodName = methodName;
            EntityType = LogBusinessEntityType.CKey;
            Action = LogBusinessAction.HandOut;
        }
    }
}
