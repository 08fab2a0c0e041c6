/*
 * CRC modes for SGUFI data, none, module or MAC, with None as zero.
 */
namespace ElvoTor.FileFormats.SGUFIEngine.Types
{
    public enum SGUFICRCMode
    {
        None,
        Module,
        MAC
    }
}
