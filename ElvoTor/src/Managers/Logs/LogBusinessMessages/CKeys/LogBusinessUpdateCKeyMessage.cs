/*
 * Log message for a change to a CKey. Entity type CKey is fixed, but the caller supplies the
 * action, so one class covers several kinds of update.
 */
using System;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Base;
using ElvoTor.Managers.Logs.Types;

namespace ElvoTor.Managers.Logs.LogBusinessMessages.CKeys
{
    public class LogBusinessUpdateCKeyMessage : LogBusinessBaseMessage
    {
        public LogBusinessUpdateCKeyMessage(LogBusinessUserInformation userInfo, LogBusinessCLIQEntityIDInformation entityCLIQID, string methodName, LogBusinessAction action)
        {
            UserInformation = userInfo;
            EntityID = entityCLIQID;
            MethodName = methodName;
            EntityType = LogBusinessEntityType.CKey;
            Action = action;
        }
    }
}
