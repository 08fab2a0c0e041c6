/*
 * Backs up two kinds of event records of a system, status changes and import creations, and
 * recreates them on restore. Each list class fetches the system's events from EventsTransceiver,
 * appends one entry per event and serializes the entries as repeated elements under its own root.
 * Every entry stores enum values as bytes and its timestamp as a string written with
 * MBXmlNamespaceProvider's millisecond pattern under the invariant culture. On restore the same
 * pattern parses the timestamp back, and the event is created again under the idSystem passed in
 * rather than the stored IDSystem.
 */
using ElvoTor.FileFormats.Backup.DataParts.Base;
using ElvoTor.Transceivers;
using ElvoTor.Transceivers.Interfaces;
using System;
using System.Collections.Generic;
using ElvoTor.DataModel.Events;
using System.Globalization;
using System.Xml.Serialization;
using System.Windows;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Types.Events;
using System.Collections.ObjectModel;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    /// <summary>
    /// One status-change event as plain values; ElementType and IDElement together form the event's
    /// ID, and SaveData rebuilds a new event from them.
    /// </summary>
    public class MBSectionEventStatusChange : MBDataPart
    {
        int _IDSystem;
		
		int _IDEvent;
		
		byte _ElementType;
		
		int _IDElement;
		
		string _StatusChangeDateTime;
		
		int _IDCKey;
		
		byte _ElementStatus;
		
		int _IDKeyHolder;
		
		string _Comments;
		

        /// <summary>
        /// These defaults also apply during deserialization to missing elements. An entry whose
        /// StatusChangeDateTime stays empty makes SaveData's ParseExact throw FormatException.
        /// </summary>
        public MBSectionEventStatusChange()
        {
            IDSystem = 0;
            IDEvent = 0;
            ElementType = 0;
            IDElement = 0;
            StatusChangeDateTime = "";
            IDCKey = 0;
            ElementStatus = 0;
            IDKeyHolder = 0;
            Comments = "";
        }

        public int IDSystem { get => this._IDSystem; set => this._IDSystem = value; }
		
		public int IDEvent { get => this._IDEvent; set => this._IDEvent = value; }
		
		public byte ElementType { get => this._ElementType; set => this._ElementType = value; }
		
		public int IDElement { get => this._IDElement; set => this._IDElement = value; }
		
		public string StatusChangeDateTime { get => this._StatusChangeDateTime;
											set => this._StatusChangeDateTime = value; }
		
		public int IDCKey { get => this._IDCKey; set => this._IDCKey = value; }
		
		public byte ElementStatus { get => this._ElementStatus; set => this._ElementStatus = value; }

        public int IDKeyHolder { get => this._IDKeyHolder; set => this._IDKeyHolder = value; }
		
		public string Comments { get => this._Comments; set => this._Comments = value; }


        /// <summary>
        /// Formats the time with the invariant culture so the stored text does not depend on the
        /// machine's regional settings. IDEvent is kept in the backup but is not used on restore;
        /// context is unused.
        /// </summary>
        public void GetData(MBContext context, EventStatusChangeInformation eventInfo)
        {
            IDSystem = eventInfo.IDSystem;
            IDEvent = eventInfo.IDEvent;
            ElementType = (byte)eventInfo.ID.ElementType;
            IDElement = eventInfo.ID.IDElement;
            StatusChangeDateTime = eventInfo.StatusChangeDateTime.ToString(MBXmlNamespaceProvider.GetDateTimeFormatWithMilliseconds(), System.Globalization.CultureInfo.InvariantCulture);
            ElementStatus = eventInfo.ElementStatus;
            IDCKey = eventInfo.IDCKey;
            IDKeyHolder = eventInfo.IDKeyHolder;
            Comments = eventInfo.Comments;
        }

        /// <summary>
        /// Creates a new event keyed by ElementType and IDElement and passes it to
        /// CreateStatusChangeEvent. The stored IDEvent and IDSystem are not passed on, so the event
        /// lands under idSystem. ParseExact must use the same pattern as GetData; text in any other
        /// shape throws FormatException and stops the surrounding restore loop at this entry.
        /// </summary>
        public void SaveData(MBContext context, int idSystem)
        {
            EventStatusChangeInformation eventToSave = new EventStatusChangeInformation((EventElementType)ElementType, IDElement);
            eventToSave.IDSystem = idSystem;
            eventToSave.StatusChangeDateTime = DateTime.ParseExact(StatusChangeDateTime, MBXmlNamespaceProvider.GetDateTimeFormatWithMilliseconds(), System.Globalization.CultureInfo.InvariantCulture);
            eventToSave.ElementStatus = ElementStatus;
            eventToSave.IDCKey = IDCKey;
            eventToSave.IDKeyHolder = IDKeyHolder;
            eventToSave.Comments = Comments;
            EventStatusChangeInformation eventSaved = EventsTransceiver.CreateStatusChangeEvent(eventToSave);
        }


    }
	
	/// <summary>
	/// Import-creation counterpart of the status-change entry, without key holder and comments; its
	/// conversions and restore rules are the same.
	/// </summary>
	public class MBSectionEventImportCreation : MBDataPart
    {
        int _IDSystem;
		
		int _IDEvent;
		
		byte _ElementType;
		
		int _IDElement;
		
		string _ImportCreationDateTime;
		
		int _IDCKey;
		
		byte _ElementStatus;


        public MBSectionEventImportCreation()
        {
            IDSystem = 0;
            IDEvent = 0;
            ElementType = 0;
            IDElement = 0;
            ImportCreationDateTime = "";
            IDCKey = 0;
            ElementStatus = 0;
        }

        public int IDSystem { get => this._IDSystem; set => this._IDSystem = value; }
		
		public int IDEvent { get => this._IDEvent; set => this._IDEvent = value; }
		
		public byte ElementType { get => this._ElementType; set => this._ElementType = value; }
		
		public int IDElement { get => this._IDElement; set => this._IDElement = value; }
		
		public string ImportCreationDateTime { get => this._ImportCreationDateTime;
											set => this._ImportCreationDateTime = value; }
		
		public int IDCKey { get => this._IDCKey; set => this._IDCKey = value; }
		
		public byte ElementStatus { get => this._ElementStatus; set => this._ElementStatus = value; }


        public void GetData(MBContext context, EventImportCreationInformation eventInfo)
        {
            IDSystem = eventInfo.IDSystem;
            IDEvent = eventInfo.IDEvent;
            ElementType = (byte)eventInfo.ID.ElementType;
            IDElement = eventInfo.ID.IDElement;
            // Uses the same pattern and culture that SaveData's ParseExact expects, so the two
            // methods must change together.
            ImportCreationDateTime = eventInfo.ImportCreationDateTime.ToString(MBXmlNamespaceProvider.GetDateTimeFormatWithMilliseconds(), System.Globalization.CultureInfo.InvariantCulture);
            ElementStatus = eventInfo.ElementStatus;
            IDCKey = eventInfo.IDCKey;
        }

        /// <summary>
        /// Rebuilds the event from ElementType and IDElement under idSystem, dropping the stored
        /// IDEvent and IDSystem; a timestamp that does not match the pattern throws
        /// FormatException.
        /// </summary>
        public void SaveData(MBContext context, int idSystem)
        {
            EventImportCreationInformation eventToSave = new EventImportCreationInformation((EventElementType)ElementType, IDElement);
            eventToSave.IDSystem = idSystem;
            eventToSave.ImportCreationDateTime = DateTime.ParseExact(ImportCreationDateTime, MBXmlNamespaceProvider.GetDateTimeFormatWithMilliseconds(), System.Globalization.CultureInfo.InvariantCulture);
            eventToSave.ElementStatus = ElementStatus;
            eventToSave.IDCKey = IDCKey;
            EventImportCreationInformation eventSaved = EventsTransceiver.CreateImportCreationEvent(eventToSave);
        }
    }

    /// <summary>
    /// Root for the status-change list; each entry is written as a repeated EventStatusChange
    /// element.
    /// </summary>
    [XmlRoot("EventsStatusChange")]
    public class MBSectionEventsStatusChange : MBDataPart
    {
        List<MBSectionEventStatusChange> sectionEvents;
        

        public MBSectionEventsStatusChange()
        {
            this.Events = new List<MBSectionEventStatusChange>();
        }

        [XmlElement("EventStatusChange")]
        public List<MBSectionEventStatusChange> Events 
        { 
            get => this.sectionEvents;
            set => this.sectionEvents = value;
        }

        /// <summary>
        /// Appends entries in the order the transceiver returns them; existing entries are kept, so
        /// a repeated call duplicates every event.
        /// </summary>
        public void GetData(MBContext context, int idSystem)
        {
            ObservableCollection<EventStatusChangeInformation> events = EventsTransceiver.GetStatusChangeEventsBySystem(idSystem);
            int count = events.Count;
            for (int i = 0; i < count; i++)
            {
                EventStatusChangeInformation currentEvent = events[i];
                MBSectionEventStatusChange sectionEvent = new MBSectionEventStatusChange();
                sectionEvent.GetData(context, currentEvent);
                this.Events.Add(sectionEvent);
                
            }
        }

        /// <summary>
        /// Recreates the events one at a time in list order, so a failure in one entry leaves the
        /// earlier events created and skips the rest.
        /// </summary>
        public void SaveData(MBContext context, int idSystem)
        {
            int count = this.Events.Count;
            for (int i = 0; i < count; i++)
            {
                this.Events[i].SaveData(context, idSystem);
            }
        }
    }

    /// <summary>
    /// Root for the import-creation list, built the same way as the status-change list.
    /// </summary>
    [XmlRoot("EventsImportCreation")]
    public class MBSectionEventsImportCreation : MBDataPart
    {
        List<MBSectionEventImportCreation> sectionEvents;


        public MBSectionEventsImportCreation()
        {
            this.Events = new List<MBSectionEventImportCreation>();
        }

        [XmlElement("EventImportCreation")]
        public List<MBSectionEventImportCreation> Events
        {
            get => this.sectionEvents;
            set => this.sectionEvents = value;
        }

        /// <summary>
        /// Appends, like the status-change version, so call it once on a fresh instance.
        /// </summary>
        public void GetData(MBContext context, int idSystem)
        {
            ObservableCollection<EventImportCreationInformation> events = EventsTransceiver.GetImportCreationEventsBySystem(idSystem);
            int count = events.Count;
            for (int i = 0; i < count; i++)
            {
                EventImportCreationInformation currentEvent = events[i];
                MBSectionEventImportCreation sectionEvent = new MBSectionEventImportCreation();
                sectionEvent.GetData(context, currentEvent);
                this.Events.Add(sectionEvent);

            }
        }

        /// <summary>
        /// Restores in list order under idSystem; an exception stops the loop, leaving the earlier
        /// events already created.
        /// </summary>
        public void SaveData(MBContext context, int idSystem)
        {
            int count = this.Events.Count;
            for (int i = 0; i < count; i++)
            {
                this.Events[i].SaveData(context, idSystem);
            }
        }
    }
}
