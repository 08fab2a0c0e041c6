/*
 * Person kinds a key can be handed out to; None is 0.
 */
namespace ElvoTor.Types.HandOutIn;

public enum HandOutPersonType
{
    None        = 0,
    User        = 1,
    Employee    = 2,
    Visitor     = 3
}
