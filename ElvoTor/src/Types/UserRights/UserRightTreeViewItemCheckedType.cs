/*
 * Check state of a user right tree item: empty, half or full.
 */
namespace ElvoTor.Types.UserRights;

public enum UserRightTreeViewItemCheckedType
{
    Empty = 0,
    Half = 1,
    Full = 2
}
