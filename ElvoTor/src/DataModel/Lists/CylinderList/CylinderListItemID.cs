using System;

namespace ElvoTor.DataModel.Lists.CylinderList
{
    /// <summary>
    /// This class represents an ID of the row in the CylinderGridView
    /// </summary>
    public class CylinderListItemID : IComparable
    {
        /// <summary>
        /// Identifies a grid row by item type plus numeric ID, since cylinders and groups can share
        /// numeric IDs.
        /// </summary>
        private CylinderListItemType itemType;
        private int id;

        /// <summary>
        /// Constructor of the CylinderListItemID class.
        /// </summary>
        /// <param name="itemType"></param>
        /// <param name="id"></param>
        public CylinderListItemID(CylinderListItemType itemType, int id)
        {
            ItemType = itemType;
            ID = id;
        }

        /// <summary>
        /// Property that gets and sets itemType
        /// </summary>
        public CylinderListItemType ItemType
        {
            get
            {
                return itemType;
            }
            set
            {
                itemType = value;
            }
        }

        /// <summary>
        /// Property that gets and sets id
        /// </summary>
        public int ID
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }

        /// <summary>
        /// CompareTo method for internal use in the sort method.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public int CompareTo(object obj)
        {
            if (obj == null) return 1;

            // The cast throws InvalidCastException if obj is not a CylinderListItemID.
            CylinderListItemID comparedCommunicationID = (CylinderListItemID)obj;

            // Rows are same
            if (ItemType == comparedCommunicationID.ItemType)
            {
                if(ID == comparedCommunicationID.ID)
                {
                    return 0;
                }
            }

            // Rows are the same type
            if (ItemType == comparedCommunicationID.ItemType)
            {
                // Within one type rows sort by ascending ID. For example, Cylinder 3 comes before
                // Cylinder 7.
                if (ID < comparedCommunicationID.ID)
                    return -1;
                else
                    return 1;
            }

            // Sorting group between cylinders
            if (ItemType == CylinderListItemType.CylinderGroup)
            {
                // Groups sort before rows of every other type. Two non-group types are ordered
                // by their item type.
                return -1;
            }
            else
            {
                return (comparedCommunicationID.ItemType == CylinderListItemType.CylinderGroup || ItemType > comparedCommunicationID.ItemType) ? 1 : -1;
            }
        }
    }
}
