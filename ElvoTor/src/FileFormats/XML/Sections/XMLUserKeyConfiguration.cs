/*
 * Maps a user key's configuration: a validity window, optional quartz schedule settings, and C
 * options given either as a string or as a flags object. The Specified properties keep unset
 * dates, the quartz block and the unused form of the C options out of the output.
 */
namespace ElvoTor.FileFormats.XML.Sections
{
    [System.Xml.Serialization.XmlType(TypeName = "userKeyConfiguration")]
    public class XMLUserKeyConfiguration
    {
        private System.DateTime _validityStartDate;
        private System.DateTime _validityEndDate;
        private bool _hasQuartz;
        private XMLQuartzSettings _quartzSettings;
        private string _cOptions;
        private XMLCOptionFlags _cOptionFlags;

        public XMLUserKeyConfiguration()
        {
            // HasQuartz starts false, so quartzSettings is omitted until it is set to true, even
            // though the settings object is created here.
            HasQuartz = false;
            QuartzSettings = new XMLQuartzSettings();
            COptionFlags = new XMLCOptionFlags();
        }

        [System.Xml.Serialization.XmlElement("validityStartDate")]
        public System.DateTime ValidityStartDate
        {
            get => _validityStartDate;
            set => _validityStartDate = value;
        }

        [System.Xml.Serialization.XmlElement("validityEndDate")]
        public System.DateTime ValidityEndDate
        {
            get => _validityEndDate;
            set => _validityEndDate = value;
        }

        [System.Xml.Serialization.XmlIgnore]
        public bool HasQuartz
        {
            get => _hasQuartz;
            set => _hasQuartz = value;
        }

        [System.Xml.Serialization.XmlElement("quartzSettings")]
        public XMLQuartzSettings QuartzSettings
        {
            get => _quartzSettings;
            set => _quartzSettings = value;
        }

        [System.Xml.Serialization.XmlElement("cOptions")]
        public string COptions
        {
            get => _cOptions;
            set => _cOptions = value;
        }

        [System.Xml.Serialization.XmlElement("cOptionFlags")]
        public XMLCOptionFlags COptionFlags
        {
            get => _cOptionFlags;
            set => _cOptionFlags = value;
        }

        public bool ValidityStartDateSpecified => ValidityStartDate > System.DateTime.MinValue;

        public bool ValidityEndDateSpecified => ValidityEndDate > System.DateTime.MinValue;

        /// <summary>
        /// This property has no setter, so reading a quartzSettings element fills QuartzSettings
        /// but leaves HasQuartz unchanged.
        /// </summary>
        public bool QuartzSettingsSpecified => HasQuartz;

        public bool COptionsSpecified => !string.IsNullOrEmpty(COptions);

        /// <summary>
        /// Exactly one of cOptions and cOptionFlags is written. A non-empty COptions string wins;
        /// otherwise the flags object is written, even if it holds only defaults.
        /// </summary>
        public bool COptionFlagsSpecified => string.IsNullOrEmpty(COptions);
    }
}
