/*
 * Kind of a user right item: a group or a yes/no item.
 */
namespace ElvoTor.Types.UserRights;

public enum UserRightItemMode
{
    Unknown     = 0,
    ItemGroup   = 1,
    Boolean     = 2
}
