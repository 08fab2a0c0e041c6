/*
 * Result of reading a CKey task; None (0) means no result has been set.
 */
namespace ElvoTor.CLIQApi.Types
{
    public enum CLIQAPIReadTaskFromCKeyResult : int
    {
        None = 0,
        OK = 1,
        InvalidIndex = 2,
        OutOfMemory = 3,
        Error = 4
    }
}
