using ElvoTor.Types.UserRights;

namespace ElvoTor.DataModel
{
    /// <summary>
    /// A root area of the rights tree (a group holding boolean rights).
    /// </summary>
    public class UserRightRootItem : UserRightItem
    {
        public UserRightRootItem(UserRightItemType itemType, string name, string description, bool managerRight, bool fullYesChecked, bool viewChecked, bool enabled, bool hideNoChecked)
            : base(UserRightItemMode.ItemGroup, itemType, name, description, managerRight, fullYesChecked, viewChecked, enabled, hideNoChecked)
        {
        }
    }
}
