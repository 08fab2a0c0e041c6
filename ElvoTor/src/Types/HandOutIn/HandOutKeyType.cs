/*
 * Key kinds a hand-out can cover; the values match NotificationKeyType.
 */
namespace ElvoTor.Types.HandOutIn;

public enum HandOutKeyType
{
    None = 0,
    MechanicalKey = 1,
    ElectronicKey = 2,
    CKey = 3
}
