/*
 * Electronic-key variant of the edit-hand-out message, which fixes EntityType to ElectronicKey and
 * Action to EditHandOut. Only the user, custom entity ID and method name come from the caller, so
 * the other sections are omitted.
 */
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Base;
using ElvoTor.Managers.Logs.Types;

namespace ElvoTor.Managers.Logs.LogBusinessMessages.HandOutIn
{
    public class LogBusinessEditHandOutElectronicKeyMessage: LogBusinessBaseMessage
    {
        public LogBusinessEditHandOutElectronicKeyMessage(LogBusinessUserInformation userInfo, LogBusinessCustomEntityIDInformation customEntityID, string methodName)
        {
            UserInformation = userInfo;
            EntityCustomID = customEntityID;
            MethodName = methodName;
            EntityType = LogBusinessEntityType.ElectronicKey;
            Action = LogBusinessAction.EditHandOut;
        }
    }
}
