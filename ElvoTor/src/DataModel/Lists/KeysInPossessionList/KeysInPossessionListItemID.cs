using System;

namespace ElvoTor.DataModel.Lists.KeysInPossessionList
{
    /// <summary>
    /// Identifies a key in possession by item type and key ID. Orders by item type first, then by
    /// ID.
    /// </summary>
    public class KeysInPossessionListItemID : IComparable
    {
        public KeysInPossessionListItemID(KeysInPossessionListItemType itemType, int id)
        {
            ItemType = itemType;
            ID = id;
        }

        public KeysInPossessionListItemType ItemType { get; set; }

        public int ID { get; set; }

        public int CompareTo(object obj)
        {
            if (obj == null) return 1;

            KeysInPossessionListItemID other = (KeysInPossessionListItemID)obj;

            if (ItemType != other.ItemType) return ItemType < other.ItemType ? -1 : 1;

            return ID.CompareTo(other.ID);
        }
    }
}
