/*
 * Value of a user right tree item, stored as a byte; the default 0 matches no member.
 */
namespace ElvoTor.Types.UserRights;
 
public enum UserRightTreeViewItemValueType : byte
{
    HideNo = 1,
    View = 2,
    FullYes = 3
}
