/*
 * Gives rows of a remote list a shared shape, keyed by RemoteListItemID, which pairs an item type
 * with a numeric ID. The base class keeps every value in its own fields, using virtual properties
 * with plain setters and no Changed calls. Subclasses override properties to read from and write
 * to a wrapped object. RemoteListItemID orders by item type first, then by ID.
 */
using System;
using ElvoTor.DataModel.Base;
using ElvoTor.DataModel.SubModel.RemotePDs;
using ElvoTor.Types.RemotePDs;

namespace ElvoTor.DataModel.Lists.RemoteList
{
    public class RemoteListItemAdapter : SystemIndexedEntity<RemoteListItemID>
    {
        private string _Name = "";
        private ConnectionStatus _Status;
        private string _Marking = "";
        /// <summary>
        /// Nullable, yet starts at DateTime.MinValue rather than null.
        /// </summary>
        private DateTime? _LastHeartbeat = DateTime.MinValue;
        private RemotePDStatus _RemotePDStatus;
        private string _IPAddress = "";

        public RemoteListItemAdapter()
        { }

        public virtual string Name 
        { 
            get { return _Name; } 
            set { _Name = value; } 
        }

        public virtual ConnectionStatus Status 
        { 
            get { return _Status; } 
            set { _Status = value; } 
        }

        public virtual string Marking 
        { 
            get { return _Marking; } 
            set { _Marking = value; } 
        }

        public virtual DateTime? LastHeartbeat 
        { 
            get { return _LastHeartbeat; } 
            set { _LastHeartbeat = value; } 
        }

        public virtual RemotePDStatus RemotePDStatus 
        { 
            get { return _RemotePDStatus; } 
            set { _RemotePDStatus = value; } 
        }

        public virtual string IPAddress 
        { 
            get { return _IPAddress; } 
            set { _IPAddress = value; } 
        }
    }

    public class RemoteListItemID : IComparable
    {
        public RemoteListItemID(RemoteListItemType itemType, int id)
        {
            ItemType = itemType;
            ID = id;
        }

        private RemoteListItemType _ItemType;
        public RemoteListItemType ItemType
        {
            get { return _ItemType; }
            set { _ItemType = value; }
        }

        private int _ID;
        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        /// <summary>
        /// Entries of the same type are ordered by ID. Entries of different types are ordered by
        /// their item type.
        /// </summary>
        public int CompareTo(object obj)
        {
            // Any non-null ID sorts after null.
            if (obj == null)
                return 1;

            // The cast throws InvalidCastException when obj is not a RemoteListItemID.
            RemoteListItemID other = (RemoteListItemID)obj;
            if (ItemType == other.ItemType && ID == other.ID)
                return 0;

            // Within the same type this is plain ID order, so (Controller, 5) against (Controller,
            // 9) gives -1 and the reverse gives 1.
            if (ItemType == other.ItemType && ID < other.ID)
                return -1;
            
            if (ItemType == other.ItemType)
                return 1;

            // Different types compare by ItemType's own CompareTo and the IDs are ignored, so all
            // items of one type sort together.
            return ItemType.CompareTo(other.ItemType);
        }
    }
}
