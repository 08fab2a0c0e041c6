/*
 * Cylinder kinds as named codes 1 to 8, with None as 0.
 */
namespace ElvoTor.Types.Cylinders;

public enum CylinderType
{
    None    = 0,
    EM      = 1,
    ME      = 2,
    MM      = 3,
    EE      = 4,
    E_      = 5,
    _E      = 6,
    M_      = 7,
    _M      = 8
}
