/*
 * Inventory status; Installed is zero, so an unset value reads as installed.
 */
namespace ElvoTor.FileFormats.XML.Types
{
    public enum XMLInventoryStatus
    {
        Installed,
        InStock
    }
}
