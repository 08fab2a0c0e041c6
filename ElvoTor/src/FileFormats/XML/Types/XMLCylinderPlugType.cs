/*
 * Cylinder plug types, electronic, mechanical or keyless, with None as zero.
 */
namespace ElvoTor.FileFormats.XML.Types
{
    public enum XMLCylinderPlugType
    {
        None,
        Electronic,
        Mechanical,
        KeyLess
    }
}
