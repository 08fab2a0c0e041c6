/*
 * Edit-hand-out message for a mechanical key, setting EntityType to MechanicalKey and Action to
 * EditHandOut. As in the other messages, the key's identity goes into EntityCustomID, so
 * EntityMechanicalID stays null and is not printed.
 */
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Base;
using ElvoTor.Managers.Logs.Types;

namespace ElvoTor.Managers.Logs.LogBusinessMessages.HandOutIn
{
    public class LogBusinessEditHandOutMechanicalKeyMessage: LogBusinessBaseMessage
    {
        public LogBusinessEditHandOutMechanicalKeyMessage(LogBusinessUserInformation userInfo, LogBusinessCustomEntityIDInformation customEntityID, string methodName)
        {
            UserInformation = userInfo;
            EntityCustomID = customEntityID;
            MethodName = methodName;
            EntityType = LogBusinessEntityType.MechanicalKey;
            Action = LogBusinessAction.EditHandOut;
        }
    }
}
