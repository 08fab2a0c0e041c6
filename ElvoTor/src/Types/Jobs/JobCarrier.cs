/*
 * Device kind that carries a job; None is 0.
 */
namespace ElvoTor.Types.Jobs;

public enum JobCarrier
{
    None            = 0,
    CKey            = 1,
    ElectronicKey   = 2
}
