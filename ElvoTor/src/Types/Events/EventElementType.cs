/*
 * Element kinds an event can refer to; None is 0.
 */
namespace ElvoTor.Types.Events;

public enum EventElementType
{
    None                = 0,
    ElectronicKey       = 1,
    Cylinder            = 2,
    MechanicalKey       = 3
}
