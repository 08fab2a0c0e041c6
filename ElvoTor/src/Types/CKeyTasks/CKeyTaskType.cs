/*
 * C-key task kinds covering list sizes, LOAK and LOUK entries, audit trail and C options. None is
 * 0, and ReadListSizes is last at 12 although WriteListSizes is 1.
 */
namespace ElvoTor.Types.CKeyTasks
{
    public enum CKeyTaskType
    {
        None,

        WriteListSizes,
        AddKeyToLOAK,
        DeleteKeyFromLOAK,
        AddKeyToLOUK,
        DeleteKeyFromLOUK,
        AddKeyGroupToLOAK,
        DeleteKeyGroupFromLOAK,
        ReadAuditTrail,
        SwitchAuditTrail,
        ReadCOptions,
        WriteCOptions,
        ReadListSizes
    }
}
