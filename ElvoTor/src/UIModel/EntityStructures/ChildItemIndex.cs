using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ElvoTor.UIModel.EntityStructures
{
    /// <summary>
    /// Index of child items by parent ID and child ID, such as cylinders by cylinder group or keys
    /// by key group.
    /// </summary>
    public class ChildItemIndex<TParentID, TChildID, TItem>
    {
        private Dictionary<TParentID, Dictionary<TChildID, TItem>> _ChildrenByParent = new Dictionary<TParentID, Dictionary<TChildID, TItem>>();

        public void AddChildItem(TParentID parentID, TChildID childID, TItem item)
        {
            if (!_ChildrenByParent.TryGetValue(parentID, out Dictionary<TChildID, TItem> children))
            {
                children = new Dictionary<TChildID, TItem>();
                _ChildrenByParent.Add(parentID, children);
            }
            children[childID] = item;
        }

        public void RemoveChildren(TParentID parentID, TChildID childID)
        {
            if (_ChildrenByParent.TryGetValue(parentID, out Dictionary<TChildID, TItem> children))
            {
                children.Remove(childID);
            }
        }

        public ObservableCollection<TItem> GetChildren(TParentID parentID)
        {
            if (_ChildrenByParent.TryGetValue(parentID, out Dictionary<TChildID, TItem> children))
            {
                return new ObservableCollection<TItem>(children.Values);
            }
            return new ObservableCollection<TItem>();
        }

        /// <summary>
        /// The parent under which the item is indexed, or the default ID when it is not indexed.
        /// </summary>
        public TParentID GetParentOfChildren(TItem item)
        {
            foreach (KeyValuePair<TParentID, Dictionary<TChildID, TItem>> parent in _ChildrenByParent)
            {
                if (parent.Value.ContainsValue(item))
                {
                    return parent.Key;
                }
            }
            return default(TParentID);
        }

        public void Clear()
        {
            _ChildrenByParent.Clear();
        }
    }
}
