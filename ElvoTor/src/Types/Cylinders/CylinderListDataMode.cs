/*
 * Data modes for the cylinder list. Normal is 0 and the default.
 */
namespace ElvoTor.Types.Cylinders
{
    public enum CylinderListDataMode
    {
        Normal,
        Filtered,
        Ordered
    }
}
