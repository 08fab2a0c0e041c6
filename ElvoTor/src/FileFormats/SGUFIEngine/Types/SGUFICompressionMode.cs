/*
 * Compression mode choices; Good comes first, so it is the default value.
 */
namespace ElvoTor.FileFormats.SGUFIEngine.Types
{
    public enum SGUFICompressionMode
    {
        Good,
        Fast,
        Auto
    }
}
