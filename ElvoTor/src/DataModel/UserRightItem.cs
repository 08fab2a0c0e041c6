using System.Collections.ObjectModel;
using ElvoTor.Types.UserRights;
using ElvoTor.Utils.Base;

namespace ElvoTor.DataModel
{
    /// <summary>
    /// One right in a user's rights tree. The three check flags are the three choices of ValueType
    /// (hide/no, view, full/yes): setting one of them to true sets ValueType, and only ValueType is
    /// stored.
    /// </summary>
    public abstract class UserRightItem : PropertyChangedNotifier
    {
        private UserRightTreeViewItemValueType _valueType;
        private readonly ObservableCollection<UserRightItem> _items = new ObservableCollection<UserRightItem>();

        protected UserRightItem(UserRightItemMode mode, UserRightItemType itemType, string name, string description, bool managerRight, bool fullYesChecked, bool viewChecked, bool enabled, bool hideNoChecked)
        {
            Mode = mode;
            ItemType = itemType;
            Name = name;
            Description = description;
            ManagerRight = managerRight;
            Enabled = enabled;
            // The widest right asked for wins.
            ValueType = fullYesChecked ? UserRightTreeViewItemValueType.FullYes
                : viewChecked ? UserRightTreeViewItemValueType.View
                : UserRightTreeViewItemValueType.HideNo;
        }

        public int IDUserRight { get; set; }

        public UserRightItemMode Mode { get; private set; }

        public UserRightItemType ItemType { get; private set; }

        public string Name { get; private set; }

        public string Description { get; private set; }

        public bool ManagerRight { get; private set; }

        public bool Enabled { get; set; }

        public UserRightTreeViewItemValueType ValueType
        {
            get { return _valueType; }
            set
            {
                if (_valueType == value) return;
                _valueType = value;
                Changed();
                Changed(nameof(HideNoChecked));
                Changed(nameof(ViewChecked));
                Changed(nameof(FullYesChecked));
            }
        }

        public bool HideNoChecked
        {
            get { return ValueType == UserRightTreeViewItemValueType.HideNo; }
            set { if (value) ValueType = UserRightTreeViewItemValueType.HideNo; }
        }

        public bool ViewChecked
        {
            get { return ValueType == UserRightTreeViewItemValueType.View; }
            set { if (value) ValueType = UserRightTreeViewItemValueType.View; }
        }

        public bool FullYesChecked
        {
            get { return ValueType == UserRightTreeViewItemValueType.FullYes; }
            set { if (value) ValueType = UserRightTreeViewItemValueType.FullYes; }
        }

        /// <summary>
        /// The child rights; Children is the same collection.
        /// </summary>
        public ObservableCollection<UserRightItem> Items => _items;

        public ObservableCollection<UserRightItem> Children => _items;

        public UserRightItem AddUserRight(UserRightItem newItem)
        {
            _items.Add(newItem);
            return newItem;
        }
    }
}
