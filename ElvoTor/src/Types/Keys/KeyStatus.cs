/*
 * Key lifecycle states; the numbers differ from CylinderStatus, for example Broken is 3 here and 4
 * there.
 */
namespace ElvoTor.Types.Keys
{
    public enum KeyStatus
    {
        None = 0,
        InStock = 1,
        HandedOut = 2,
        Broken = 3,
        Lost = 4,
        Planned = 5,
        Archived = 6,
    }
}
