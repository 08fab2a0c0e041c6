/*
 * Compression algorithms, with Unknown as zero and therefore the default value.
 */
namespace ElvoTor.FileFormats.SGUFIEngine.Types
{
    public enum SGUFICompressionType
    {
        Unknown,
        Zip,
        GoodLZH,
        FastLZH
    }
}
