/*
 * Kinds of job; None is 0, the default value.
 */
namespace ElvoTor.Types.Jobs;

public enum JobType
{
    None                = 0,
    Reprogram           = 1,
    Authorizations      = 2,
    AuditTrail          = 3,
    Validity            = 4,
    Schedule            = 5
}
