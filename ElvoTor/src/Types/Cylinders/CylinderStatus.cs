/*
 * Lifecycle states a cylinder can hold; an unset value is 0, None.
 */
namespace ElvoTor.Types.Cylinders;

public enum CylinderStatus
{
    None =      0,
    InStock=    1,
    Planned=    2,
    Installed = 3,
    Broken =    4,
    Lost =      5,
    Archived =  6
}
