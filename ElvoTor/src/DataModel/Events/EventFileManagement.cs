/*
 * Record of a file management event, keyed by an EventFileItemID stored in the ID of its indexed
 * entity base.
 */
using ElvoTor.DataModel.Base;
using ElvoTor.Types.Events;
using System;

namespace ElvoTor.DataModel.Events
{
    public class EventFileManagement: SystemIndexedEntity<EventFileItemID>
    {
        public EventFileManagement()
        {
            IDEvent = 0;
            MKS = "";
            EventType = EventFileManagementType.None;
            FileName = "";
            DateTime = DateTime.MinValue;
        }

        /// <summary>
        /// Only ID is set here, so MKS and FileName stay null, unlike the empty strings of the
        /// parameterless constructor, which in turn leaves ID unset.
        /// </summary>
        public EventFileManagement(EventFileManagementType elementType, int idElement)
        {
            ID = new EventFileItemID(elementType, idElement);
        }

        public int IDEvent { get; set; }

        public string MKS { get; set; }

        public EventFileManagementType EventType { get; set; }

        public string FileName { get; set; }

        public DateTime DateTime { get; set; }
    }
}
