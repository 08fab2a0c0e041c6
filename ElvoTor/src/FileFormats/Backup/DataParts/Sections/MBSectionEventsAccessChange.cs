/*
 * Moves one system's access-change events between the event store and the backup's XML form. On
 * backup the list class pulls the system's events through EventsTransceiver and flattens each into
 * an MBSectionEventAccessChange. On restore it sorts the events newest first and recreates at most
 * five for each combination of element type, element id and IDCKey, so the older events beyond
 * that are dropped. Timestamps are kept as invariant-culture text, and GetData and SaveData use
 * the same pattern so the value round-trips.
 */
#region Using Section
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Serialization;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Events;
using ElvoTor.FileFormats.Backup.DataParts.Base;
#endregion

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    [XmlRoot("EventsAccessChange")]
    public class MBSectionEventsAccessChange : MBDataPart
    {
        private List<MBSectionEventAccessChange> _Events;

        public MBSectionEventsAccessChange()
        {
            Events = new List<MBSectionEventAccessChange>();
        }

        /// <summary>
        /// Each event is written as a repeated EventAccessChange element under the root.
        /// </summary>
        [XmlElement("EventAccessChange")]
        public List<MBSectionEventAccessChange> Events { get => _Events; set => _Events = value; }

        /// <summary>
        /// Appends without clearing, so calling it twice on one instance duplicates the events.
        /// </summary>
        public void GetData(MBContext context, int idSystem)
        {
            ObservableCollection<EventAccessChangeInformation> events = EventsTransceiver.GetAccessChangeEventsBySystem(idSystem);
            for(int i = 0, l = events.Count; i < l; i ++)
            {
                EventAccessChangeInformation nextEvent = events[i];
                MBSectionEventAccessChange newElement = new MBSectionEventAccessChange();
                newElement.GetData(context, nextEvent);
                this.Events.Add(newElement);
            }
        }

        public void SaveData(MBContext context, int idSystem)
        {
            int l = this.Events.Count;
            // The timestamps share one fixed-width, zero-padded year-month-day-hour-minute-second
            // pattern, so sorting the text descending puts the newest event first. Sorting keeps
            // the count, so l, read before this line, still matches the list length.
            this.Events = Events.OrderByDescending(x => x.AccessChangeDateTime).ToList();
            
            // Holds the events already restored, and is used only to count how many have been kept
            // for each key.
            List<MBSectionEventAccessChange> limiter = new List<MBSectionEventAccessChange>();
            for (int i = 0; i < l; i ++)
            {
                // Because the list is newest first, the first five events for a key are its
                // newest. For example, if seven events share one element type, element id and
                // IDCKey, the five newest are saved and the two oldest are skipped.
                if(limiter.FindAll(x => x.ElementType == this.Events[i].ElementType && x.IDElement == this.Events[i].IDElement && x.IDCKey == this.Events[i].IDCKey).Count < 5)
                {
                    limiter.Add(Events[i]);
                    this.Events[i].SaveData(context, idSystem);
                }            
            }
        }
    }

    /// <summary>
    /// One access-change event flattened into primitive fields. The enum values are stored as bytes
    /// and the timestamp as text, so the item serializes simply to XML.
    /// </summary>
    public class MBSectionEventAccessChange : MBDataPart
    {
        private int _IDSystem;
        private int _IDEvent;
        private byte _ElementType;
        private int _IDElement;
        private string _AccessChangeDateTime;
        private int _IDCKey;
        private byte _ElementChangedType;
        private int _IDElementChanged;
        private byte _ChangedSide;
        private byte _ChangeType;

        public MBSectionEventAccessChange()
        {
            IDSystem = 0;
            IDEvent = 0;
            ElementType = 0;
            IDElement = 0;
            AccessChangeDateTime = "";
            IDCKey = 0;
            ElementChangedType = 0;
            IDElementChanged = 0;
            ChangedSide = 0;
            ChangeType = 0;
        }

        /// <summary>
        /// The new keyword hides an IDSystem member of the same name in MBDataPart.
        /// </summary>
        public new int IDSystem { get => _IDSystem; set => _IDSystem = value; }
        public int IDEvent { get => _IDEvent; set => _IDEvent = value; }
        public byte ElementType { get => _ElementType; set => _ElementType = value; }
        public int IDElement { get => _IDElement; set => _IDElement = value; }
        public string AccessChangeDateTime { get => _AccessChangeDateTime; set => _AccessChangeDateTime = value; }
        public int IDCKey { get => _IDCKey; set => _IDCKey = value; }
        public byte ElementChangedType { get => _ElementChangedType; set => _ElementChangedType = value; }
        public int IDElementChanged { get => _IDElementChanged; set => _IDElementChanged = value; }
        public byte ChangedSide { get => _ChangedSide; set => _ChangedSide = value; }
        public byte ChangeType { get => _ChangeType; set => _ChangeType = value; }

        public void GetData(MBContext context, EventAccessChangeInformation eventInfo)
        {
            this.IDSystem = eventInfo.IDSystem;
            this.IDEvent = eventInfo.IDEvent;
            // Enum values are narrowed to byte, and SaveData casts them back to their enum types.
            // This is lossless only while each value fits in 0 to 255.
            this.ElementType = (byte)eventInfo.ID.ElementType;
            this.IDElement = eventInfo.ID.IDElement;
            // The colons are quoted and the culture is invariant, so the current culture's time
            // separator or calendar cannot change the text.
            this.AccessChangeDateTime = eventInfo.AccessChangeDateTime.ToString("yyyy-MM-dd HH':'mm':'ss", System.Globalization.CultureInfo.InvariantCulture);
            this.ElementChangedType = (byte)eventInfo.ElementChangedType;
            this.IDCKey = eventInfo.IDCKey;
            this.IDElementChanged = eventInfo.IDElementChanged;
            this.ChangedSide = (byte)eventInfo.ChangedSide;
            this.ChangeType = (byte)eventInfo.ChangeType;
        }

        public void SaveData(MBContext context, int idSystem)
        {
            // The event is built from the element type and element id, which rebuild its ID pair.
            ElvoTor.DataModel.Events.EventAccessChangeInformation newEvent = new ElvoTor.DataModel.Events.EventAccessChangeInformation((ElvoTor.Types.Events.EventElementType)this.ElementType, this.IDElement);
            // The system id comes from the caller, not from the stored IDSystem, so events can be
            // restored into a different system than the one they were backed up from.
            newEvent.IDSystem = idSystem;
            // ParseExact throws a FormatException if the text does not match the pattern exactly,
            // for example the empty default that the constructor sets.
            newEvent.AccessChangeDateTime = DateTime.ParseExact(this.AccessChangeDateTime, "yyyy-MM-dd HH':'mm':'ss", System.Globalization.CultureInfo.InvariantCulture);
            newEvent.ElementChangedType = (ElvoTor.Types.Events.EventAccessChangedElementType)this.ElementChangedType;
            newEvent.IDCKey = this.IDCKey;
            newEvent.IDElementChanged = this.IDElementChanged;
            newEvent.ChangedSide = (ElvoTor.Types.Lockchart.LockchartAccessSide)this.ChangedSide;
            newEvent.ChangeType = (ElvoTor.Types.Events.EventAccessChangeType)this.ChangeType;
            
            ElvoTor.DataModel.Events.EventAccessChangeInformation result = EventsTransceiver.CreateAccessChangeEvent(newEvent);
        }
    }
}
