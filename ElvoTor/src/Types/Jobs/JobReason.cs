/*
 * Reasons a job is created, from permission changes to schedule updates. Permission reasons come
 * as add and remove pairs, add odd and remove even: 1 and 2 for key groups, 3 and 4 for electronic
 * keys.
 */
namespace ElvoTor.Types.Jobs;

public enum JobReason
{
    None                                    = 0,
    AddKeyGroupPermission                   = 1,
    RemoveKeyGroupPermission                = 2,
    AddElectronicKeyPermission              = 3,
    RemoveElectronicKeyPermission           = 4,
    SetCylinderPermissions                  = 5,
    ReadAuditTrail                          = 6,
    Reprogramming                           = 7,
    SwitchAuditTrail                        = 8,
    SynchronizeCOptions                     = 9,
    UpdateValidity                          = 10,
    UpdateSchedule                         = 11
}
