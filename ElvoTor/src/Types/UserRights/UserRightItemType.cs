/*
 * Identifies each user right item by a fixed number. The six headings KeyList, CylinderList,
 * LockChart, JobList, PersonsList and Settings take 1 to 6. Each heading is followed in the
 * listing by related items numbered from 8 upward, so members appear grouped by heading and not in
 * number order. No member has value 7.
 */
namespace ElvoTor.Types.UserRights;

public enum UserRightItemType
{
    None                    = 0,
    KeyList                 = 1,
    ExportKeyList           = 8,
    PrintKeyList            = 9,
    PrintKeyReport          = 10,
    SelfCreatedKeys         = 11,
    KeyAuditTrail           = 12,
    KeyEvent                = 13,
    Validity                = 14,
    KeyLost                 = 15,
    KeyBroken               = 16,
    CylinderList            = 2,
    ExportCylinderList      = 17,
    PrintCylinderList       = 18,
    PrintCylinderReport     = 19,
    SelfCreatedCylinders    = 20,
    CylinderAuditTrail      = 21,
    CylinderEvent           = 22,
    ReprogramCylinder       = 23,
    CylinderLost            = 24,
    CylinderBroken          = 25,
    LockChart               = 3,
    PrintLockChart          = 26,
    JobList                 = 4,
    SendJobsToCKey          = 27,
    PersonsList             = 5,
    ImportPerson            = 28,
    ExportPerson            = 29,
    Settings                = 6,
    ApproverSetting         = 30,
    CKeyHandInOutListLostBroken = 31,
    HandInOutUserKey        = 32,
    /// <summary>
    /// Maintenance is 33, the highest value, so the next free number is 34.
    /// </summary>
    Maintenance             = 33,
}
