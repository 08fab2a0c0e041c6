/*
 * Backs up and restores the file management events of one system. The outer section is the XML
 * root, and each event is written as an "EventFileManagement" element. GetData fetches the
 * system's events from the transceiver and turns each one into an item section, writing its date
 * and time as invariant-culture "yyyy-MM-dd HH:mm:ss" text. SaveData walks the items in stored
 * order, and each item parses that text back and creates one new event record under the caller's
 * idSystem.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.Events;
using ElvoTor.Types.Events;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Xml.Serialization;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    /// <summary>
    /// Event FileManagement
    /// </summary>
    public class MBSectionEventFileManagement : Base.MBDataPart 
    {
        #region Constructor
        public
        MBSectionEventFileManagement()
        {
            IDSystem = 0;
            IDEvent = 0;
            MKS = "";
            EventType = EventFileManagementType.None;
            FileName = "";
            // An empty EventDateTime makes ParseExact in SaveData throw FormatException, so the
            // value has to come from GetData or from the XML.
            EventDateTime = "";
        }
        #endregion

        #region Properties
        private int _IDSystem;
        /// <summary>
        /// IDSystem
        /// </summary>
        public int IDSystem
        {
            get { return _IDSystem; }
            set { _IDSystem = value; }
        }

        private int _IDEvent;
        /// <summary>
        /// IDEvent
        /// </summary>
        public int IDEvent
        {
            get { return _IDEvent; }
            set { _IDEvent = value; }
        }

        private string _MKS;
        /// <summary>
        /// MKS
        /// </summary>
        public string MKS
        {
            get { return _MKS; }
            set { _MKS = value; }
        }

        private EventFileManagementType _EventType;
        /// <summary>
        /// EventType
        /// </summary>
        public EventFileManagementType EventType
        {
            get { return _EventType; }
            set { _EventType = value; }
        }

        private string _FileName;
        /// <summary>
        /// FileName
        /// </summary>
        public string FileName
        {
            get { return _FileName; }
            set { _FileName = value; }
        }

        private string _EventDateTime;
        /// <summary>
        /// EventDateTime
        /// </summary>
        public string EventDateTime
        {
            get { return _EventDateTime; }
            set { _EventDateTime = value; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// GetData
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public
        void
        GetData(MBContext context, EventFileManagement eventFileManagement)
        {
            IDSystem = eventFileManagement.IDSystem;
            IDEvent = eventFileManagement.IDEvent;
            MKS = eventFileManagement.MKS;
            EventType = eventFileManagement.EventType;
            FileName = eventFileManagement.FileName;
            // The event's DateTime is not nullable here, so it is formatted with no fallback. A
            // value at a quarter past three in the afternoon gives the time part 15:15:00.
            EventDateTime = eventFileManagement.DateTime.ToString(@"yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// SaveData
        /// </summary>
        /// <param name="context"></param>
        /// <param name="idSystem"></param>
        /// <returns></returns>
        public
        void
        SaveData(MBContext context, int idSystem)
        {
            // The constructor already receives the type and the target system, and the assignments
            // below set them again along with the other fields.
            EventFileManagement eventFileManagement = new EventFileManagement(EventType, idSystem);

            // The stored IDSystem is ignored, and the record is created under the system passed by
            // the caller.
            eventFileManagement.IDSystem = idSystem;
            eventFileManagement.IDEvent = IDEvent;
            eventFileManagement.MKS = MKS;
            eventFileManagement.EventType = EventType;
            eventFileManagement.FileName = FileName;
            // ParseExact accepts only the exact pattern GetData writes, so text edited into
            // another form throws FormatException.
            eventFileManagement.DateTime = System.DateTime.ParseExact(EventDateTime, @"yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);

            EventFileManagement recordResult = EventsTransceiver.CreateFileManagementEvent(eventFileManagement);
        }
        #endregion
    }
    /// <summary>
    /// Events File Management
    /// </summary>
    [XmlRoot("EventsFileManagement")]
    public class MBSectionEventsFileManagement : Base.MBDataPart
    {
        #region Constructor
        public
        MBSectionEventsFileManagement()
        {
            // The list is created here so that GetData can Add at once. GetData never clears it,
            // so repeated calls duplicate events.
            Events = new List<MBSectionEventFileManagement>();
        }
        #endregion

        #region Properties
        private List<MBSectionEventFileManagement> _Events;
        /// <summary>
        /// Events
        /// </summary>
        [XmlElement(@"EventFileManagement")]
        public List<MBSectionEventFileManagement> Events
        {
            get { return _Events; }
            set { _Events = value; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Get Data
        /// </summary>
        /// <param name="context"></param> 
        /// <returns></returns>
        public
        void
        GetData(MBContext context, int idSystem)
        {
            ObservableCollection<EventFileManagement> events = EventsTransceiver.GetFileManagementEventBySystem(idSystem);

            // Here i holds the count read once and l is the index, so events are wrapped in the
            // order the transceiver returned them.
            for (int i = events.Count, l = 0; l < i; l++)
            {
                EventFileManagement eventFileManagement = events[l];
                
                MBSectionEventFileManagement mbFileManagementEvent = new MBSectionEventFileManagement();
                mbFileManagementEvent.GetData(context, eventFileManagement);

                Events.Add(mbFileManagementEvent);
            }
        }

        /// <summary>
        /// Save Data
        /// </summary>
        /// <param name="context"></param> 
        /// <returns></returns>
        public
        void
        SaveData(MBContext context, int idSystem)
        {
            for (int i = Events.Count, l = 0; l < i; l++)
            {
                MBSectionEventFileManagement fileManagementEvent = Events[l];
                // Each item creates one event record, so the events are recreated in the order
                // they appear in the backup.
                fileManagementEvent.SaveData(context, idSystem);
            }
        }
        #endregion
    }
   
}
