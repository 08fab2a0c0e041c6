/*
 * Log message recording a restore of one system's backup. It stores the system's custom entity ID
 * with entity type System, and the action is fixed to RestoreSystemBackup.
 */
using System;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Base;
using ElvoTor.Managers.Logs.Types;

namespace ElvoTor.Managers.Logs.LogBusinessMessages.Backups
{
    public class LogBusinessRestoreSystemBackupMessage : LogBusinessBaseMessage
    {
        public LogBusinessRestoreSystemBackupMessage(LogBusinessUserInformation userInfo, LogBusinessCustomEntityIDInformation customEntityID, string methodName)
        {
            UserInformation = userInfo;
            MethodName = methodName;
            EntityCustomID = customEntityID;
            EntityType = LogBusinessEntityType.System;
            Action = LogBusinessAction.RestoreSystemBackup;
        }
    }
}
