/*
 * Element kinds a job can act on; None is 0.
 */
namespace ElvoTor.Types.Jobs;

public enum JobElement
{
    None        = 0,
    Cylinder    = 1,
    DynamicKey  = 2,
    KeyGroup    = 3,
    ReplacementKey = 4
}
