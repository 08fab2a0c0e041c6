/*
 * Describes one remote PD entry, and a list of them, for XmlSerializer by mapping each field to an
 * attribute or element of a remotePd node. The real logic is in the XxxSpecified properties, which
 * XmlSerializer reads by naming convention to decide whether to write an optional member. All of
 * them have getters only, so reading XML never changes them. The constructor fills the nested
 * objects with empty instances because several of these checks dereference them without a null
 * test. The device type decides which of the two offline-option blocks can appear.
 */
namespace ElvoTor.FileFormats.XML.Sections
{
    [System.Xml.Serialization.XmlType(TypeName = "remotePd")]
    public class XMLRemotePD
    {
        private string _id;
        private long _updatedInVersion;
        private string _name;
        private ElvoTor.FileFormats.XML.Types.XMLRemotePDType _deviceType;
        private System.Int32 _generation;
        private System.Int32 _gr;
        private System.Int32 _uid;
        private string _marking;
        private XMLFirmwareVersion _firmware;
        private XMLWallPDOfflineOptions _wallPDOfflineOptions;
        private XMLMobilePDOfflineOptions _mobilePDOfflineOptions;
        private string _macAddress;
        private string _hostname;
        private bool _futurePlanned;
        private bool _broken;

        /// <summary>
        /// ID and Name start empty rather than null, Generation starts at 1, and the firmware and
        /// both option blocks start non-null. Assigning null to any of those three objects later
        /// makes the matching Specified getter throw NullReferenceException.
        /// </summary>
        public XMLRemotePD()
        {
            ID = "";
            Name = "";
            Firmware = new XMLFirmwareVersion();
            WallPDOfflineOptions = new XMLWallPDOfflineOptions();
            MobilePDOfflineOptions = new XMLMobilePDOfflineOptions();
            FuturePlanned = false;
            Generation = 1;
            Broken = false;
        }

        [System.Xml.Serialization.XmlAttribute("id")]
        public string ID
        {
            get => _id;
            set => _id = value;
        }

        [System.Xml.Serialization.XmlAttribute("updatedInVersion")]
        public long UpdatedInVersion
        {
            get => _updatedInVersion;
            set => _updatedInVersion = value;
        }

        [System.Xml.Serialization.XmlElement("name")]
        public string Name
        {
            get => _name;
            set => _name = value;
        }

        [System.Xml.Serialization.XmlElement("deviceType")]
        public ElvoTor.FileFormats.XML.Types.XMLRemotePDType DeviceType
        {
            get => _deviceType;
            set => _deviceType = value;
        }

        [System.Xml.Serialization.XmlElement("generation")]
        public System.Int32 Generation
        {
            get => _generation;
            set => _generation = value;
        }

        [System.Xml.Serialization.XmlElement("gr")]
        public System.Int32 GR
        {
            get => _gr;
            set => _gr = value;
        }

        [System.Xml.Serialization.XmlElement("uid")]
        public System.Int32 UID
        {
            get => _uid;
            set => _uid = value;
        }

        [System.Xml.Serialization.XmlElement("marking")]
        public string Marking
        {
            get => _marking;
            set => _marking = value;
        }

        [System.Xml.Serialization.XmlElement("firmware")]
        public XMLFirmwareVersion Firmware
        {
            get => _firmware;
            set => _firmware = value;
        }

        [System.Xml.Serialization.XmlElement("wallPdOfflineOptions")]
        public XMLWallPDOfflineOptions WallPDOfflineOptions
        {
            get => _wallPDOfflineOptions;
            set => _wallPDOfflineOptions = value;
        }

        [System.Xml.Serialization.XmlElement("mobilePdOfflineOptions")]
        public XMLMobilePDOfflineOptions MobilePDOfflineOptions
        {
            get => _mobilePDOfflineOptions;
            set => _mobilePDOfflineOptions = value;
        }

        [System.Xml.Serialization.XmlElement("macAddress")]
        public string MacAddress
        {
            get => _macAddress;
            set => _macAddress = value;
        }

        [System.Xml.Serialization.XmlElement("hostname")]
        public string Hostname
        {
            get => _hostname;
            set => _hostname = value;
        }

        [System.Xml.Serialization.XmlElement("futurePlanned")]
        public bool FuturePlanned
        {
            get => _futurePlanned;
            set => _futurePlanned = value;
        }

        [System.Xml.Serialization.XmlElement("broken")]
        public bool Broken
        {
            get => _broken;
            set => _broken = value;
        }

        /// <summary>
        /// wallPdOfflineOptions is written only for a WALL_PD whose options hold at least one
        /// positive value. A MOBILE_PD, or a WALL_PD with all four values at zero or below, leaves
        /// the element out.
        /// </summary>
        public bool WallPDOfflineOptionsSpecified
        {
            get
            {
                if (DeviceType != ElvoTor.FileFormats.XML.Types.XMLRemotePDType.WALL_PD)
                {
                    return false;
                }

                if (WallPDOfflineOptions.keyRevocationListExpirationTime > 0)
                {
                    return true;
                }

                if (WallPDOfflineOptions.OfflineUpdateCount > 0)
                {
                    return true;
                }

                if (WallPDOfflineOptions.OfflineUpdateRevalidationTime > 0)
                {
                    return true;
                }

                if (WallPDOfflineOptions.OfflineUpdateTimeLimit > 0)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Follows the same rule as the wall block but for MOBILE_PD, and checks three values with
        /// no key revocation list check.
        /// </summary>
        public bool MobilePDOfflineOptionsSpecified
        {
            get
            {
                if (DeviceType != ElvoTor.FileFormats.XML.Types.XMLRemotePDType.MOBILE_PD)
                {
                    return false;
                }

                if (MobilePDOfflineOptions.OfflineUpdateCount > 0)
                {
                    return true;
                }

                if (MobilePDOfflineOptions.OfflineUpdateRevalidationTime > 0)
                {
                    return true;
                }

                if (MobilePDOfflineOptions.OfflineUpdateTimeLimit > 0)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// A null or empty string leaves macAddress out, and the same holds for hostname below.
        /// </summary>
        public bool MacAddressSpecified => !string.IsNullOrEmpty(MacAddress);

        public bool HostnameSpecified => !string.IsNullOrEmpty(Hostname);

        /// <summary>
        /// The updatedInVersion attribute is dropped when it is zero or negative, so a
        /// default-constructed entry has none.
        /// </summary>
        public bool UpdatedInVersionSpecified => UpdatedInVersion > 0;

        /// <summary>
        /// Firmware 0.0.0 is omitted. One positive part is enough to write the whole firmware
        /// element, for example 0.0.5 where only Stamp is set.
        /// </summary>
        public bool FirmwareSpecified
        {
            get
            {
                if (Firmware.Major > 0)
                {
                    return true;
                }

                if (Firmware.Minor > 0)
                {
                    return true;
                }

                if (Firmware.Stamp > 0)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// broken is only ever written as true, and false is shown by leaving the element out.
        /// FuturePlanned has no such check and is always written.
        /// </summary>
        public bool BrokenSpecified => Broken;
    }

    /// <summary>
    /// List used where a section holds several remote PDs. Under XmlArray its items serialize with
    /// the remotePd type name.
    /// </summary>
    public class XMLRemotePDs : System.Collections.Generic.List<XMLRemotePD>
    {
    }
}
