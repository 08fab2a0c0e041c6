/*
 * Lists the list and lockchart views as enum members with fixed integer codes. Every member has an
 * explicit value, so adding or reordering members leaves the existing codes unchanged.
 */
namespace ElvoTor.UIModel.Columns
{
    public enum ColumnsSection
    {
        /// <summary>
        /// Zero is the enum's default, so a field that is never assigned reads as Unknown.
        /// </summary>
        Unknown = 0,

        SystemList = 1,        
        /// <summary>
        /// Code 2 is unused, so numbering resumes at 3.
        /// </summary>
        CKeyList = 3,
        UserList = 4,
        CylinderList = 5,
        KeyList = 6,
        MechanicalKeyList = 7,
        ElectronicKeyList = 8,
        CylinderKeyGroupList = 9,

        EmployeeList = 10,
        VisitorList = 11,

        CKeysxUserList = 12,

        KeysInPossessionList = 13,
        LockchartKeys = 14,
        LockchartCylinders = 15,

        PersonsList = 16,
        OverdueKeyList = 17,
        OverdueEmployeeList = 18,
        OverdueVisitorList = 19,

        JobCylinderList = 20,
        CylinderGroupList = 21,
        JobKeyList = 22,

        BrokenLostCylinderList = 23,
        KeyAccesesCylinderList = 24,

        CylinderAuditTrailList = 25,
        KeyAuditTrailList = 26,
        BackupReminderList = 27,

        EventLogsStatusList = 28,
        EventLogsAccessList = 29,

        LockchartCKeys = 30,
        FirmwareUpgradeSessionsList = 31,
        FirmwareUpgradeSessionDetailsList = 32,
        ImportIssuesList = 33,
        /// <summary>
        /// The portrait variants have their own codes, separate from the two event log lists above.
        /// </summary>
        EventLogsStatusListPortrait = 34,
        EventLogsAccessListPortrait = 35,
        RemoteList = 36,
        EventLogsHandOutList = 37,
        HandOut = 38,
        PickerAccessesPersonList = 39,
        PickerElectronicKeyBulkRevalidationList = 40,
        /// <summary>
        /// Codes 41 to 44 are unused, so this member is 45.
        /// </summary>
        JobLOTList = 45,
    }
}
