/*
 * Key holder types; Employee is zero, so an unset value reads as employee.
 */
namespace ElvoTor.FileFormats.XML.Types
{
    public enum XMLKeyHolderType
    {
        Employee,
        Visitor        
    }
}
