/*
 * Log message recording a full backup restore. It targets the installation, carries only the user
 * and calling method, and fixes the action to RestoreFullBackup.
 */
using System;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Base;
using ElvoTor.Managers.Logs.Types;

namespace ElvoTor.Managers.Logs.LogBusinessMessages.Backups
{
    public class LogBusinessRestoreFullBackupMessage : LogBusinessBaseMessage
    {
        public LogBusinessRestoreFullBackupMessage(LogBusinessUserInformation userInfo, string methodName)
        {
            UserInformation = userInfo;
            MethodName = methodName;
            EntityType = LogBusinessEntityType.Installation;
            Action = LogBusinessAction.RestoreFullBackup;
        }
    }
}
