/*
 * Planned and pending states of a job's elements, numbered 1 to 5.
 */
namespace ElvoTor.Types.Jobs;

public enum JobElementStatus
{
    None                    = 0,
    CylinderPlanned         = 1,
    CylinderPending         = 2,
    DynamicKeyPending       = 3,
    CurrentKey              = 4,
    CurrentDynamicKeyPending = 5
}
