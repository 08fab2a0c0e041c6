/*
 * Element kinds whose access change is logged; None is 0.
 */
namespace ElvoTor.Types.Events;

public enum EventAccessChangedElementType
{
    None        = 0,
    KeyLine     = 1,
    KeyGroup    = 2,
    ElectronicKey = 3,
    Cylinder    = 4
}
