/*
 * Composite key that pairs an event file element type with a numeric id and orders keys first by
 * the type's enum value, then by the id, so sorted keys group by type.
 */
using ElvoTor.Types.Events;
using System;

namespace ElvoTor.DataModel.Events
{
    public class EventFileItemID : IComparable
    {
        public EventFileItemID(EventFileManagementType elementType, int idElement)
        {
            ElementType = elementType;
            IDElement = idElement;
        }

        public EventFileManagementType ElementType { get; set; }

        public int IDElement { get; set; }

        public int CompareTo(object obj)
        {
            if (obj == null)
            {
                return 1;
            }

            // A null argument ranks this key higher, and an argument of any other type fails this
            // cast with an InvalidCastException.
            EventFileItemID id = (EventFileItemID)obj;

            if (this.ElementType == id.ElementType)
            {
                if (this.IDElement == id.IDElement)
                {
                    return 0;
                }
            }

            // For equal types the id decides, for example ids 3 against 7 give -1.
            if (this.ElementType == id.ElementType)
            {
                if (this.IDElement < id.IDElement)
                    return -1;
                else
                    return 1;
            }

            if (this.ElementType < id.ElementType)
                return -1;
            else
                return 1;
        }
    }
}
