/*
 * Result of DeleteCKeyTask. A zero value is None, which is neither OK nor Error.
 */
namespace ElvoTor.CLIQApi.Types
{
    public enum CLIQAPIDeleteTaskFromCKeyResult : int
    {
        None = 0,
        OK,
        Error
    }
}
