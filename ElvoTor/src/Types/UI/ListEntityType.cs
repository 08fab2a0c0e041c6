/*
 * Identifies which kind of entity a list shows by a fixed number. Members run from None at 0 to 43
 * with no gap and no repeat, so the next free number is 44. Several kinds appear both as an entity
 * set and as a list of it, such as Cylinders (4) and CylinderList (5). The notification lists are
 * spread over 19 to 21, 28, 41 and 42, so no single range check between two numbers selects just
 * those lists.
 */
namespace ElvoTor.Types.UI
{
    public enum ListEntityType
    {
        None                    = 0,
        CKeys                   = 1,
        Users                   = 2,
        Systems                 = 3,
        Cylinders               = 4,
        CylinderList            = 5,
        KeyList                 = 6,
        KeyLines                = 7,
        MechanicalKeys          = 8,
        KeyGroups               = 9,
        ElectronicKeys          = 10,
        Persons                 = 11,
        Employees               = 12,
        Visitors                = 13,
        KeysInPossessionList    = 14,
        HandOutTextTemplate     = 15,
        HandOuts                = 16,
        HandIns                 = 17,
        Accesses                = 18,
        OverdueKeyNotifications = 19,
        OverdueEmployeeNotifications    = 20,
        OverdueVisitorNotifications     = 21,
        CylinderJobs            = 22,
        DynamicKeyJobs          = 23,
        CylinderGroups          = 24,
        CKeyTasks               = 25,
        AuditTrailCylinders     = 26,
        AuditTrailKeys          = 27,
        BackupReminderNotifications = 28,
        MigrationSystemList     = 29,
        ScheduleTemplates       = 30,
        EventsImportCreation    = 31,
        EventsStatusChanged     = 32,
        EventsAccessChanged     = 33,
        EventsFileManagement    = 34,
        RemotePDs               = 35,
        EncryptedFirmwares      = 36,
        CylinderFirmwareUpgradeSessions = 37,
        CylinderFirmwareUpgradeSessionItems = 38,
        Remote                  = 39,
        Controllers             = 40,
        ControllerTaskReceivedNotifications = 41,
        RevalidatedKeysNotifications = 42,
        CLIQCylinderGroups      = 43
    }
}
