/*
 * Cylinder device types; the single member is also the default value.
 */
namespace ElvoTor.FileFormats.XML.Types
{
    public enum XMLCylinderDeviceType
    {
        CONSTRUCTION_LOCK
    }
}
