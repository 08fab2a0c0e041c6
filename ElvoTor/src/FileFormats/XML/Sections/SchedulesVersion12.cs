/*
 * Models the schedule part of a quartz configuration. XMLQuartzSettings carries optional DST dates
 * and exactly one of a basic or a multi-window schedule, chosen by IsBasicSchedule.
 * XMLMultiWindowSchedule holds always-valid and never-valid markers plus a list of time windows.
 * The markers live in objects that are created once and can only be switched to true, and their
 * Specified checks decide whether those elements appear.
 */
namespace ElvoTor.FileFormats.XML.Sections
{
    public class XMLMultiWindowSchedule
    {
        private readonly XMLNeverValid _neverValid = new XMLNeverValid();
        private readonly XMLAlwaysValid _alwaysValid = new XMLAlwaysValid();
        private System.Collections.Generic.List<XMLTimeWindow> _timeWindows;

        public XMLMultiWindowSchedule()
        {
            TimeWindows = new System.Collections.Generic.List<XMLTimeWindow>();
        }

        [System.Xml.Serialization.XmlElement("alwaysValid")]
        public XMLAlwaysValid AlwaysValid
        {
            get => _alwaysValid;
            // The incoming object is ignored. Any assignment, including XmlSerializer reading an
            // alwaysValid element, only sets the flag on the existing instance, and nothing here
            // resets it to false.
            set => _alwaysValid.AlwaysValid = true;
        }

        [System.Xml.Serialization.XmlElement("neverValid")]
        public XMLNeverValid NeverValid
        {
            get => _neverValid;
            set => _neverValid.NeverValid = true;
        }

        [System.Xml.Serialization.XmlElement(typeof(XMLTimeWindow),
            ElementName = "timeWindow")]
        public System.Collections.Generic.List<XMLTimeWindow> TimeWindows
        {
            get => _timeWindows;
            set => _timeWindows = value;
        }

        public bool AlwaysValidSpecified => _alwaysValid.AlwaysValid;

        public bool NeverValidSpecified => _neverValid.NeverValid;
    }

    public class XMLNeverValid
    {
        private bool _neverValid;

        [System.Xml.Serialization.XmlElement(ElementName = "neverValid")]
        public bool NeverValid
        {
            get => _neverValid;
            set => _neverValid = value;
        }

        /// <summary>
        /// Hides the inner bool, so a marker that is set serializes as an empty neverValid element.
        /// </summary>
        public bool NeverValidSpecified => false;
    }

    [System.Xml.Serialization.XmlType(TypeName = "quartzSettings")]
    public class XMLQuartzSettings
    {
        private XMLBasicSchedule _basicSchedule;
        private bool _isBasicSchedule;
        private XMLMultiWindowSchedule _multiWindowSchedule;
        private System.DateTime _dstStartDate;
        private System.DateTime _dstEndDate;

        public XMLQuartzSettings()
        {
            // Defaults to the basic schedule, so a new instance writes basicSchedule and leaves
            // multiWindowSchedule out.
            IsBasicSchedule = true;
            BasicSchedule = new XMLBasicSchedule();
            MultiWindowSchedule = new XMLMultiWindowSchedule();
        }

        [System.Xml.Serialization.XmlElement("dstStartDate")]
        public System.DateTime DSTStartDate
        {
            get => _dstStartDate;
            set => _dstStartDate = value;
        }

        [System.Xml.Serialization.XmlElement("dstEndDate")]
        public System.DateTime DSTEndDate
        {
            get => _dstEndDate;
            set => _dstEndDate = value;
        }

        [System.Xml.Serialization.XmlIgnore]
        public bool IsBasicSchedule
        {
            get => _isBasicSchedule;
            set => _isBasicSchedule = value;
        }

        [System.Xml.Serialization.XmlElement("basicSchedule")]
        public XMLBasicSchedule BasicSchedule
        {
            get => _basicSchedule;
            set => _basicSchedule = value;
        }

        [System.Xml.Serialization.XmlElement("multiWindowSchedule")]
        public XMLMultiWindowSchedule MultiWindowSchedule
        {
            get => _multiWindowSchedule;
            set => _multiWindowSchedule = value;
        }

        /// <summary>
        /// A default DateTime equals MinValue, so DST dates that were never set are left out.
        /// </summary>
        public bool DSTStartDateSpecified => DSTStartDate > System.DateTime.MinValue;

        public bool DSTEndDateSpecified => DSTEndDate > System.DateTime.MinValue;

        public bool BasicScheduleSpecified => IsBasicSchedule;

        /// <summary>
        /// This is the only Specified property here with a setter. When XmlSerializer reads a
        /// multiWindowSchedule element it sets this to true, which switches IsBasicSchedule to
        /// false, so a later write emits the multi-window form instead of the basic one.
        /// </summary>
        public bool MultiWindowScheduleSpecified
        {
            get => !IsBasicSchedule;
            set => IsBasicSchedule = !value;
        }
    }
}
