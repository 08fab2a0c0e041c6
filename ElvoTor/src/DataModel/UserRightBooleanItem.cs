using ElvoTor.Types.UserRights;

namespace ElvoTor.DataModel
{
    /// <summary>
    /// A single yes/no right below a root area.
    /// </summary>
    public class UserRightBooleanItem : UserRightItem
    {
        public UserRightBooleanItem(UserRightItemType itemType, string name, string description, bool value, bool managerRight, bool fullYesChecked, bool viewChecked, bool enabled, bool hideNoChecked)
            : base(UserRightItemMode.Boolean, itemType, name, description, managerRight, fullYesChecked, viewChecked, enabled, hideNoChecked)
        {
            Value = value;
        }

        public bool Value { get; set; }
    }
}
