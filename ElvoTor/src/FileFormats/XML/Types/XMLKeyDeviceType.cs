/*
 * Key device types in XML; SK is zero and the default, and the AES variants come last.
 */
namespace ElvoTor.FileFormats.XML.Types
{
    public enum XMLKeyDeviceType
    {
        SK,
        AAK,
        DK,
        LEVEL3CK,
        LEVEL2CK,
        LEVEL1CK,
        NK,
        IK,
        TK,
        AAK_AES,
        DK_AES        
    }
}
