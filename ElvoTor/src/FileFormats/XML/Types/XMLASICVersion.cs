/*
 * ASIC versions for XML data; ASIC_1 comes first, so it is the default value.
 */
namespace ElvoTor.FileFormats.XML.Types
{
    public enum XMLASICVersion
    {
        ASIC_1,
        ASIC_2,
        GEN_3
    }
}
