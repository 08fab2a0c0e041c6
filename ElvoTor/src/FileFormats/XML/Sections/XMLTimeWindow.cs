/*
 * Maps one weekly time window, from a start day and time to an end day and time, optionally tied
 * to a cylinder reference. The times are kept as strings and are not parsed or checked here.
 */
namespace ElvoTor.FileFormats.XML.Sections
{
    [System.Xml.Serialization.XmlType(TypeName = "timeWindow")]
    public class XMLTimeWindow
    {
        private ElvoTor.FileFormats.XML.Types.XMLWeekDay _startDay;
        private string _startTime;
        private ElvoTor.FileFormats.XML.Types.XMLWeekDay _endDay;
        private string _endTime;
        private XMLCylinderReference _cylinderReference;

        public XMLTimeWindow()
        {
            // CylinderReference must stay non-null because CylinderReferenceSpecified reads its
            // Ref without a null check.
            CylinderReference = new XMLCylinderReference();
        }

        [System.Xml.Serialization.XmlElement("startDay")]
        public ElvoTor.FileFormats.XML.Types.XMLWeekDay StartDay
        {
            get => _startDay;
            set => _startDay = value;
        }

        [System.Xml.Serialization.XmlElement("startTime")]
        public string StartTime
        {
            get => _startTime;
            set => _startTime = value;
        }

        [System.Xml.Serialization.XmlElement("endDay")]
        public ElvoTor.FileFormats.XML.Types.XMLWeekDay EndDay
        {
            get => _endDay;
            set => _endDay = value;
        }

        [System.Xml.Serialization.XmlElement("endTime")]
        public string EndTime
        {
            get => _endTime;
            set => _endTime = value;
        }

        [System.Xml.Serialization.XmlElement("cylinder")]
        public XMLCylinderReference CylinderReference
        {
            get => _cylinderReference;
            set => _cylinderReference = value;
        }

        /// <summary>
        /// The cylinder element is written only when Ref has text, so a default window carries no
        /// cylinder.
        /// </summary>
        public bool CylinderReferenceSpecified => !string.IsNullOrEmpty(CylinderReference.Ref);
    }
}
