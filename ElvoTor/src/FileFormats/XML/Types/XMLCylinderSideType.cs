/*
 * Cylinder sides A and B; A is zero, so it is the default.
 */
namespace ElvoTor.FileFormats.XML.Types
{
    public enum XMLCylinderSideType
    {
        A,
        B
    }
}
