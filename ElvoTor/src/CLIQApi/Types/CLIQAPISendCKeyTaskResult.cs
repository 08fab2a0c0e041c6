/*
 * Outcome of writing a CKey task; LOTFull (2) is distinct from Error (3).
 */
namespace ElvoTor.CLIQApi.Types
{
    public enum CLIQAPISendCKeyTaskResult : int
    {
        None = 0,
        OK = 1,
        LOTFull = 2,
        Error = 3,
    }
}
