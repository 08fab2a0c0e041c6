/*
 * Device programming mode. Unknown is -1, so the default value is Unprogrammed, not Unknown.
 */
namespace ElvoTor.CLIQApi.Types
{
    /// <summary>
    /// Programming mode
    /// </summary>
    public enum CLIQAPIProgrammingMode : int
    {
        Unknown = -1,
        Unprogrammed = 0,
        AAProtected = 1,
        DProtected = 2,
        CProtected = 3,
        Functional = 4
    }
}
