/*
 * Log message recording a backup of a single system. Unlike the full backup message, it takes a
 * custom entity ID for that system and sets entity type System. The action is fixed to
 * DoSystemBackup.
 */
using System;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Base;
using ElvoTor.Managers.Logs.Types;

namespace ElvoTor.Managers.Logs.LogBusinessMessages.Backups
{
    public class LogBusinessDoSystemBackupMessage : LogBusinessBaseMessage
    {
        public LogBusinessDoSystemBackupMessage(LogBusinessUserInformation userInfo, LogBusinessCustomEntityIDInformation customEntityID, string methodName)
        {
            UserInformation = userInfo;
            MethodName = methodName;
            EntityCustomID = customEntityID;
            EntityType = LogBusinessEntityType.System;
            Action = LogBusinessAction.DoSystemBackup;
        }
    }
}
