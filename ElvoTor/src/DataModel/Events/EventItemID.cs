using ElvoTor.Types.Events;
using System;

namespace ElvoTor.DataModel.Events
{
    /// <summary>
    /// Identifies the element an event belongs to. Orders by ElementType first, then by IDElement.
    /// </summary>
    public class EventItemID : IComparable
    {
        public EventItemID(EventElementType elementType, int idElement)
        {
            ElementType = elementType;
            IDElement = idElement;
        }

        public EventElementType ElementType { get; set; }

        public int IDElement { get; set; }

        public int CompareTo(object obj)
        {
            if (obj == null) return 1;

            EventItemID id = (EventItemID)obj;

            if (this.ElementType != id.ElementType) return this.ElementType < id.ElementType ? -1 : 1;

            return this.IDElement.CompareTo(id.IDElement);
        }
    }
}
