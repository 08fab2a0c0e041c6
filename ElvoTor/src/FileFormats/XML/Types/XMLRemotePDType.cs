/*
 * Remote PD types, wall or mobile; WALL_PD is zero and therefore the default.
 */
namespace ElvoTor.FileFormats.XML.Types
{
    public enum XMLRemotePDType
    {
        WALL_PD,
        MOBILE_PD
    }
}
