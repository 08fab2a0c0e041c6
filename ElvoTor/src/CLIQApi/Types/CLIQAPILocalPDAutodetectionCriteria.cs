/*
 * Chooses which local PD versions autodetection accepts; Both is the default.
 */
namespace ElvoTor.CLIQApi.Types
{
    public enum CLIQAPILocalPDAutodetectionCriteria : int
    {
        Both = 0,
        LocalPDv1Only = 1,
        LocalPDv2Only = 2
    }
}
