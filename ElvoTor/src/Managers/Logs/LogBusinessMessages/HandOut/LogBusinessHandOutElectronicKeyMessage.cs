/*
 * Logs the hand-out of an electronic key, taking the user, custom entity ID and calling method
 * name. The entity type is fixed to ElectronicKey and the action to HandOut, and the timestamp
 * comes from the base constructor.
 */
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Base;
using ElvoTor.Managers.Logs.Types;

namespace ElvoTor.Managers.Logs.LogBusinessMessages.HandOut
{
    public class LogBusinessHandOutElectronicKeyMessage: LogBusinessBaseMessage
    {
        public LogBusinessHandOutElectronicKeyMessage(LogBusinessUserInformation userInfo, LogBusinessCustomEntityIDInformation customEntityID, string methodName)
        {
            UserInformation = userInfo;
            EntityCustomID = customEntityID;
            MethodName = methodName;
            EntityType = LogBusinessEntityType.ElectronicKey;
            Action = LogBusinessAction.HandOut;
        }
    }
}
