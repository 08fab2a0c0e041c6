/*
 * Lists actions for business logging. The members have no explicit values, so they count up from
 * None = 0 to ExportSystem = 27 in order. Inserting or reordering members shifts every later
 * integer.
 */
namespace ElvoTor.Managers.Logs.Types
{
    public enum LogBusinessAction
    {
        None,
        Create,
        Update,
        UpdateExtension,
        Delete,
        Import,
        ImportExtension,
        Activate,
        Deactivate,
        HandOut,
        EditHandOut,
        HandIn,
        SetKeySchedule,
        SetKeyValidity,
        UpdateDST,
        SetAsLost,
        SetAsBroken,
        ReturnToSystem,
        RequestReprogramming,
        DoFullBackup,
        DoSystemBackup,
        RestoreFullBackup,
        RestoreSystemBackup,
        MigrateSystem,
        RequestSwitchAuditTrial,
        SwitchAuditTrail,
        CopyElectronicKey,
        ExportSystem
    }
}
