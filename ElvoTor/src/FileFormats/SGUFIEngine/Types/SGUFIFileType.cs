/*
 * SGUFI file types with explicit codes: ELS is 1 and A2B is 4, so values 2 and 3 are unused.
 */
namespace ElvoTor.FileFormats.SGUFIEngine.Types
{
    public enum SGUFIFileType
    {
        None = 0,
        ELS = 1,
        A2B = 4
    }
}
