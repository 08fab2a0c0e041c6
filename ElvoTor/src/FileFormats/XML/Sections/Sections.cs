using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using ElvoTor.FileFormats.XML.Types;

namespace ElvoTor.FileFormats.XML.Sections
{
    /// <summary>
    /// XMLCylinderSide
    /// </summary>
    /// <remarks>
    /// Description: A side XML object in the dataset XML file which can be an electronic cylinder plug, mechanical cylinder plug or keyless
    /// plug.
    /// Purpose: For setting the details of the cylinder plug side and for retrieving the current cylinder side information
    /// Application: Can be serialised into the LSM dataset <plugsides> element, which includes information about the physical structure of the cylinder
    /// </remarks>
    public class XMLCylinderSide
    {
        // Private field properties
        private XMLCylinderPlugType _plugType;
        /// <summary>
        /// This starts as "" from the constructor, never null, so the side has no &lt;length&gt;
        /// until a real value is given.
        /// </summary>
        private string _length;
        /// <summary>
        /// At most one of these three plug fields is non-null after PlugType is set. Which one
        /// decides the plug element that is written.
        /// </summary>
        private XMLElectronicPlug _electronicPlug;
        private XMLMechanicalPlug _mechanicalPlug;
        private XMLKeyLessPlug _keyLessPlug;

        // Public constructor for the XMLCylinderSide class
        public XMLCylinderSide()
        {
            // Set the length to default return of an empty string "" (this is in case it is not specified, its default) 
            Length = "";
        }

        /// <summary>
        /// Length to serialise to the XML in the <length> element
        /// </summary>
        [XmlElement("length")]
        public string Length { get { return _length; } set { _length = value; } }

        /// <summary>
        /// When the cylinder plug is an electronic plug serialise to XML in the <electronicPlug> element
        /// </summary>
        [XmlElement("electronicPlug")]
        public XMLElectronicPlug ElectronicPlug { get { return _electronicPlug; } set { _electronicPlug = value; } }

        /// <summary>
        /// When the cylinder plug is a mechanical plug serialise to XML in the <mechanicalPlug> element
        /// </summary>
        [XmlElement("mechanicalPlug")]
        public XMLMechanicalPlug MechanicalPlug { get { return _mechanicalPlug; } set { _mechanicalPlug = value; } }

        /// <summary>
        /// When the cylinder plug is a keyless plug serialise to XML in the <keylessPlug> element
        /// </summary>
        [XmlElement("keylessPlug")]
        public XMLKeyLessPlug KeyLessPlug { get { return _keyLessPlug; } set { _keyLessPlug = value; } }

        /// <summary>
        /// When setting this property of the cylinder side here, the appropriate <plug> will be set
        ///  with the current details in the C# properties
        /// </summary>
        [XmlIgnore]
        public XMLCylinderPlugType PlugType
        {
            // The recorded type is stored before the plug objects are rebuilt, so the Specified
            // flags below already report the new type while the switch runs.
            set
            {
                _plugType = value;

                // Assigning a type always replaces the matching plug object with a fresh, empty
                // one and clears the other two. Set PlugType first and fill in the plug details
                // after it, because setting it again, even to the same value, throws away details
                // already entered. A value outside the three cases below leaves all three plug
                // objects as they were.
                switch (_plugType)
                {
                    // Electronic
                    case XMLCylinderPlugType.Electronic:
                        {
                            ElectronicPlug = new XMLElectronicPlug();
                            MechanicalPlug = null;
                            KeyLessPlug = null;
                            break;
                        }

                    // Mechanical
                    case XMLCylinderPlugType.Mechanical:
                        {
                            ElectronicPlug = null;
                            MechanicalPlug = new XMLMechanicalPlug();
                            KeyLessPlug = null;
                            break;
                        }
                        
                    // KeyLess
                    case XMLCylinderPlugType.KeyLess:
                        {
                            ElectronicPlug = null;
                            MechanicalPlug = null;
                            KeyLessPlug = new XMLKeyLessPlug();
                            break;
                        }
                }
            }

            // PlugType is marked XmlIgnore, so reading a file does not set it. After
            // deserialisation it keeps its default enum value, whichever plug element was present
            // in the file.
            get
            {
                // Return private field
                return _plugType;
            }
        }

        /// <summary>
        /// Returns boolean if the length property has been specified, if specified it
        /// will return true otherwise false if it has not been set
        /// </summary>
        public bool LengthSpecified
        {
            // The XmlSerializer reads this flag by naming convention. Both null and "" leave
            // <length> out, and the constructor starts Length at "", so a side written without a
            // length has no <length> element at all.
            get
            {
                // Return whether if the length has been set
                return !String.IsNullOrEmpty(Length);
            }
        }

        /// <summary>
        /// Return if an electronic plug has been specified, if true then
        /// its plug type is electronic, otherwise false if its not
        /// </summary>
        public bool ElectronicPlugSpecified
        {
            get
            {
                // This follows PlugType, not whether ElectronicPlug holds an object. Assigning
                // ElectronicPlug directly without setting PlugType leaves this false, and the
                // serialiser then leaves the <electronicPlug> element out.
                return this.PlugType == XMLCylinderPlugType.Electronic;
            }
        }

        /// <summary>
        /// Return if an mechanical plug has been specified, if true then
        /// its plug type is mechanical, otherwise false if its not
        /// </summary>
        public bool MechanicalPlugSpecified
        {
            get
            {
                // This follows PlugType, not whether MechanicalPlug holds an object. Assigning
                // MechanicalPlug directly without setting PlugType leaves this false, and the
                // <mechanicalPlug> element is not written.
                return this.PlugType == XMLCylinderPlugType.Mechanical;
            }
        }

        /// <summary>
        /// Return if an keyLess plug has been specified, if true then
        /// its plug type is keyless, otherwise false if its not
        /// </summary>
        public bool KeyLessPlugSpecified
        {
            get
            {
                // This follows PlugType, not whether KeyLessPlug holds an object. Assigning
                // KeyLessPlug directly without setting PlugType leaves this false, and the
                // <keylessPlug> element is not written.
                return this.PlugType == XMLCylinderPlugType.KeyLess;
            }
        }
    }

    /// <summary>
    /// XMLCylinderSides object that is C# list of XMLCylinderSide, no serialisation
    /// </summary>
    public class XMLCylinderSides : List<XMLCylinderSide>
    {
        /// <summary>
        /// Public constructor for the XMLCylinderSides list
        /// </summary>
        public XMLCylinderSides()
        {
            // No implementation
        }
    }

    /// <summary>
    /// XMLElectronicPlug object to serialise to the LSM dataset, more specifically for the cylinder side element
    /// </summary>
    [XmlType("electronicPlug")]
    public class XMLElectronicPlug
    {
        // Private field properties
        private XMLCylinderDeviceType _DeviceType;
        /// <summary>
        /// GR and UID are ints and are always written, so an unset value appears as 0 rather than
        /// being left out.
        /// </summary>
        private int _GR;
        private int _UID;
        private XMLASICVersion _ASICVersion;
        private XMLCylinderGroupRef _GroupRef;
        /// <summary>
        /// BrokenSID is always written as true or false, and defaults to false.
        /// </summary>
        private Boolean _BrokenSID;
        private XMLElectronicPlugConfiguration _PlugConfig;
        private XMLListSizes _CylinderListSizes;
        /// <summary>
        /// Firmware, the group reference, the configuration and the list sizes start as null. A
        /// null reference object is left out of the output rather than written empty.
        /// </summary>
        private XMLCylinderFirmwareInformation _Firmware;

        // Public constructor for the XMLElectronicPlug class, does nothing
        public XMLElectronicPlug()
        {
            // No implementation
        }

        /// <summary>
        /// Cylinder device type to serialise into the LSM dataset in the <deviceType> element
        /// </summary>
        [XmlElement("deviceType")]
        public XMLCylinderDeviceType DeviceType { get { return _DeviceType; } set { _DeviceType = value; } }

        /// <summary>
        /// Cylinder GR to serialise into the LSM dataset in the <gr> element
        /// </summary>
        [XmlElement("gr")]
        public int GR { get { return _GR; } set { _GR = value; } }

        /// <summary>
        /// Cylinder UID to serialise into the LSM dataset in the <uid> element
        /// </summary>
        [XmlElement("uid")]
        public int UID { get { return _UID; } set { _UID = value; } }

        /// <summary>
        /// Cylinder ASIC version to serialise into the LSM dataset in the <asicVersion> element
        /// </summary>
        [XmlElement("asicVersion")]
        public XMLASICVersion ASICVersion { get { return _ASICVersion; } set { _ASICVersion = value; } }

        /// <summary>
        /// When the cylinder has been allocated to a cylinder group it can be serialised to the LSM dataset in <group> element
        /// </summary>
        [XmlElement("group")]
        public XMLCylinderGroupRef CylinderGroupRef { get { return _GroupRef; } set { _GroupRef = value; } }

        /// <summary>
        /// States whether the cylinder is broken or has a broken SID to serialise to the LSM dataset in the <brokenSid> element
        /// </summary>
        [XmlElement("brokenSid")]
        public Boolean BrokenSID { get { return _BrokenSID; } set { _BrokenSID = value; } }

        /// <summary>
        /// The configuration of the cylinder to serialise to LSM dataset in the <electronicPlugConfiguration> element
        /// </summary>
        [XmlElement("electronicPlugConfiguration")]
        public XMLElectronicPlugConfiguration ElectronicPlugConfiguration { get { return _PlugConfig; } set { _PlugConfig = value; } }

        /// <summary>
        /// The cylinder list sizes, serialised in the LSM dataset in the <listSizes> element
        /// </summary>
        [XmlElement("listSizes")]
        public XMLListSizes CylinderListSizes { get { return _CylinderListSizes; } set { _CylinderListSizes = value; } }

        /// <summary>
        /// The cylinder firmware information, serialised in the LSM dataset in the <firmware> element
        /// </summary>
        [XmlElement("firmware")]
        public XMLCylinderFirmwareInformation Firmware { get { return _Firmware; } set { _Firmware = value; } }

        // For XML ignore serialisation and backwards compatibility with FileHandler
        // The serialiser does check for BrokenSIDSpecified if present, so need to ignore it
        private Boolean BrokenSIDSpecified { get { return BrokenSID; } }

        // For backwards compatibility with the FileHandler
        // For this property need to ignore serialisation because the serialiser checks for FirmwareSpecified if present
        private Boolean FirmwareSpecified { get { return Firmware.Version.Major != 0; } }
    }

    /// <summary>
    /// Firmware capabilities to be serialised to the dataset XML, specifically
    /// for <firmware> elements
    /// </summary>
    [XmlType("capabilities")]
    public class XMLFirmwareCapabilities
    {
        // Private field properties
        private Boolean _RemoteUpdates;
        /// <summary>
        /// Each capability is always written as true or false, and an unset capability reads as
        /// false.
        /// </summary>
        private Boolean _MultiWindowSchedule;
        private Boolean _ExpirationRights;
        private Boolean _CylinderGroups;

        /// <summary>
        /// Whether or not remote updates have been applied to the device
        /// </summary>
        [XmlElement("remoteUpdates")]
        public Boolean RemoteUpdates { get { return _RemoteUpdates; } set { _RemoteUpdates = value; } }

        /// <summary>
        /// Whether or not multi window schedules are enabled on the device
        /// </summary>
        [XmlElement("multiWindowSchedule")]
        public Boolean MultiWindowSchedule { get { return _MultiWindowSchedule; } set { _MultiWindowSchedule = value; } }

        /// <summary>
        /// Whether or not expiration rights are enabled on the device
        /// </summary>
        [XmlElement("expirationRights")]
        public Boolean ExpirationRights { get { return _ExpirationRights; } set { _ExpirationRights = value; } }

        /// <summary>
        /// Whether or not cylinder groups are enabled on the device
        /// </summary>
        [XmlElement("cylinderGroups")]
        public Boolean CylinderGroups { get { return _CylinderGroups; } set { _CylinderGroups = value; } }
    }

    /// <summary>
    /// Firmware information specifically for the <firmware> element
    /// </summary>
    [XmlType("firmware")]
    public class XMLFirmwareInformation
    {
        // Private field properties
        XMLFirmwareVersion _Version;
        /// <summary>
        /// The constructor creates both objects, so a new firmware element always writes a version
        /// and a capabilities block. An unset version is written as 0.0.0.
        /// </summary>
        XMLFirmwareCapabilities _Capabilities;

        // Public constructor for XMLFirmwareInformation
        public XMLFirmwareInformation()
        {
            // Initialise firmware version class
            Version = new XMLFirmwareVersion();
            // Initialise firmware capabilities class
            Capabilities = new XMLFirmwareCapabilities();
        }

        /// <summary>
        /// The firmware version to be serialised in the dataset XML
        /// </summary>
        [XmlElement("version")]
        public XMLFirmwareVersion Version { get { return _Version; } set { _Version = value; } }

        /// <summary>
        /// The firmware capabilities to be serialised in the dataset XML
        /// </summary>
        [XmlElement("capabilities")]
        public XMLFirmwareCapabilities Capabilities { get { return _Capabilities; } set { _Capabilities = value; } }
    }

    /// <summary>
    /// Firmware version information, specifically for the <version> element in a firmware element
    /// </summary>
    [XmlType("version")]
    public class XMLFirmwareVersion
    {
        // Private field properties
        private int _Major;
        /// <summary>
        /// An unset Minor or Stamp is 0. All three version parts are always written.
        /// </summary>
        private int _Minor;
        private int _Stamp;

        /// <summary>
        /// The firmware major version that is serialised to the dataset XML
        /// </summary>
        [XmlElement("majorVersion")]
        public int Major { get { return _Major; } set { _Major = value; } }

        /// <summary>
        /// The firmware minor version that is serialised to the dataset XML
        /// </summary>
        [XmlElement("minorVersion")]
        public int Minor { get { return _Minor; } set { _Minor = value; } }

        /// <summary>
        /// The firmware version stamp that is serialised to the dataset XML
        /// </summary>
        [XmlElement("versionStamp")]
        public int Stamp { get { return _Stamp; } set { _Stamp = value; } }
    }

    /// <summary>
    /// XMLKeyAccess object to serialise to LSM dataset XML file, which
    /// specifically uses the <authorisationsInKey> element
    /// </summary>
    [XmlType("authorisationsInKey")]
    public class XMLKeyAccess
    {
        // Private field properties
        private string _Ref;
        /// <summary>
        /// Both lists are created in the constructor, so an XMLKeyAccess starts with empty lists
        /// and writes neither authorisation element.
        /// </summary>
        private XMLAuthorisedCylinders _LOALCylinders;
        private XMLAuthorisedCylinderGroups _LOALCylinderGroups;

        // Public constructor for the XMLKeyAccess class
        public XMLKeyAccess()
        {
            // XMLAuthorisedCylinders class for the LOAL
            LOALCylinders = new XMLAuthorisedCylinders();
            // XMLAuthorisedCylinderGroups class for the LOAL
            LOALCylinderGroups = new XMLAuthorisedCylinderGroups();
        }

        /// <summary>
        /// Element attribute that will be serialised to the LSM dataset XML for the
        /// <authorisationsInKey> element, it is essentially the element identifier
        /// </summary>
        [XmlAttribute("element")]
        public string Element
        {
            // This returns a fixed identifier and the setter discards anything assigned. A value
            // read from a file is therefore dropped, and every written element carries
            // "keyInKeylist".
            get { return "keyInKeylist"; }
            // The empty setter lets the serialiser treat this as a read and write attribute while
            // the written value stays constant.
            set { }
        }

        /// <summary>
        /// The unique reference of the key to serialise in the LSM dataset XML. Used
        /// for file handler backwards compatibility
        /// </summary>
        [XmlAttribute("ref")]
        public string Ref
        {
            // A null Ref leaves the ref attribute out. Any other string, including "", is written
            // as it is.
            get { return _Ref; }
            set { _Ref = value; }
        }

        /// <summary>
        /// The cylinders the key is authorised to open on when normally used on the device, used for key
        /// only mode, events mode and offline updating. It's serialised in the <authorisedElectronicPlug> element
        /// </summary>
        [XmlElement("authorisedElectronicPlug")]
        public XMLAuthorisedCylinders LOALCylinders { get { return _LOALCylinders; } set { _LOALCylinders = value; } }

        /// <summary>
        /// The cylinder groups the key is authorised to open on when using time schedules, key only mode, events mode
        /// and offline updating. It is serialised in the <authorisedCylinderGroup> element
        /// </summary>
        [XmlElement("authorisedCylinderGroup")]
        public XMLAuthorisedCylinderGroups LOALCylinderGroups { get { return _LOALCylinderGroups; } set { _LOALCylinderGroups = value; } }

        /// <summary>
        /// Returns true if the LOALCylinders list count is greater than 0, or in other words
        /// has been specified with cylinders
        /// </summary>
        public bool LOALCylindersSpecified
        {
            // LOALCylinders must not be null when this runs, otherwise the Count call throws. The
            // constructor creates the list, so it only becomes null if it is assigned null. An
            // empty list leaves <authorisedElectronicPlug> out of the output.
            get
            {
                // Return if LOALCylinders has been specified
                return LOALCylinders.Count > 0;
            }
        }

        /// <summary>
        /// Returns true if the LOALCylinderGroups list count is greater than 0, or in other words
        /// has been specified with cylinder groups
        /// </summary>
        public bool LOALCylinderGroupsSpecified
        {
            // The same rule applies here. LOALCylinderGroups must be non-null, and an empty list
            // leaves <authorisedCylinderGroup> out of the output.
            get
            {
                // Return if LOALCylinderGroups has been specified
                return LOALCylinderGroups.Count > 0;
            }
        }
    }

    /// <summary>
    /// A list of XMLKeyAccess objects that are serialised
    /// </summary>
    public class XMLKeyAccesses : List<XMLKeyAccess>
    {
        /// <summary>
        /// Public constructor for XMLKeyAccesses class, does nothing
        /// </summary>
        public XMLKeyAccesses()
        {
            // No implementation
        }
    }

    /// <summary>
    /// XMLCylinderAuditTrail object to serialise into the dataset XML in the <cylinderAuditTrail> element
    /// with entries as a LSM audit trail entity
    /// </summary>
    [XmlType("cylinderAuditTrail")]
    public class XMLCylinderAuditTrail
    {
        // Priv
        private string _Ref;
        /// <summary>
        /// Side is written as an attribute, so it is always present. An unset side writes the
        /// enum's default member.
        /// </summary>
        private XMLCylinderSideType _Side;
        private XMLCylinderAuditTrailEntries _Entries;
        
        // Public constructor for the class
        public XMLCylinderAuditTrail()
        {
            // Initialise entry list
            Entries = new XMLCylinderAuditTrailEntries();
        }

        /// <summary>
        /// Element attribute that will be serialised to the LSM dataset XML for the
        /// <cylinderAuditTrail> element, it is essentially the element identifier
        /// </summary>
        [XmlAttribute("element")]
        public string Element
        {
            // This is a fixed value and the setter discards anything assigned. Every cylinder
            // audit trail reports "electronicPlugInPlugtable" whatever was read.
            get { return "electronicPlugInPlugtable"; }
            set { }
        }

        /// <summary>
        /// The unique reference of the cylinder to serialise in the LSM dataset XML. Used
        /// for file handler backwards compatibility
        /// </summary>
        [XmlAttribute("ref")]
        public string Ref
        {
            // A null Ref leaves the ref attribute out of the cylinder audit trail element.
            get { return _Ref; }
            set { _Ref = value; }
        }

        /// <summary>
        /// The side of the cylinder to serialise in the LSM dataset XML. Used
        /// for file handler backwards compatibility
        /// </summary>
        [XmlAttribute("side")]
        public XMLCylinderSideType Side
        {
            // The enum member names, or any XmlEnum names they declare, are what appear in the
            // side attribute.
            get { return _Side; }
            set { _Side = value; }
        }

        /// <summary>
        /// An entry list for the cylinder audit trailing, serialising into an <entry> element
        /// for entries of events that occurred in the cylinder
        /// </summary>
        [XmlArray(ElementName = "entry")]
        public XMLCylinderAuditTrailEntries Entries
        {
            // XmlArray names the wrapper element "entry", and each item is also named "entry"
            // through its XmlType. Two entries therefore write as an <entry> element holding two
            // <entry> child elements. Cylinder entry items also carry their own namespace.
            get { return _Entries; }
            set { _Entries = value; }
        }
    }

    /// <summary>
    /// XMLKeyAuditTrail object to serialise into the dataset XML in the <keyAuditTrail> element
    /// with entries as a LSM audit trail entity
    /// </summary>
    [XmlType("keyAuditTrail")]
    public class XMLKeyAuditTrail
    {
        // Priv
        private string _Ref;
        /// <summary>
        /// The constructor creates Entries, so a new trail writes an empty &lt;entry&gt; wrapper
        /// until entries are added.
        /// </summary>
        private XMLKeyAuditTrailEntries _Entries;

        // Public constructor for the class
        public XMLKeyAuditTrail()
        {
            // Initialise entry list
            Entries = new XMLKeyAuditTrailEntries();
        }

        /// <summary>
        /// Element attribute that will be serialised to the LSM dataset XML for the
        /// <keyAuditTrail> element, it is essentially the element identifier
        /// </summary>
        [XmlAttribute("element")]
        public string Element
        {
            // This is a fixed value and the setter discards anything assigned. Every key audit
            // trail reports "keyInKeylist", the same identifier XMLKeyAccess uses.
            get { return "keyInKeylist"; }
            set { }
        }

        /// <summary>
        /// The unique reference of the key to serialise in the LSM dataset XML. Used
        /// for file handler backwards compatibility
        /// </summary>
        [XmlAttribute("ref")]
        public string Ref
        {
            get { return _Ref; }
            set { _Ref = value; }
        }

        /// <summary>
        /// An entry list for the key audit trailing, serialising into an 
        /// <entry> element for entries of events that occurred in the key
        /// </summary>
        [XmlArray(ElementName = "entry")]
        public XMLKeyAuditTrailEntries Entries
        {
            // The wrapper and the items are both named "entry", so two entries write as an <entry>
            // element holding two <entry> children. These items use the default namespace.
            get { return _Entries; }
            set { _Entries = value; }
        }
    }

    /// <summary>
    /// The C# list of cylinder audit trail entries, not serialisable to dataset XML hence no attributes or elements specified
    /// </summary>
    public class XMLCylinderAuditTrailEntries : List<XMLCylinderAuditTrailEntry>
    {
        /// <summary>
        /// Public constructor for this class, does nothing
        /// </summary>
        public XMLCylinderAuditTrailEntries()
        {
            // No implementation
        }
    }

    /// <summary>
    /// The C# lst of key audit trail entries, not serialisable to dataset XML hence no attributes or elements specified
    /// </summary>
    public class XMLKeyAuditTrailEntries : List<XMLKeyAuditTrailEntry>
    {
        /// <summary>
        /// Public constructor for this class, does nothing
        /// </summary>
        public XMLKeyAuditTrailEntries()
        {
            // No implementation
        }
    }

    /// <summary>
    /// XMLCylinderAuditTrailEntry object to serialise into the dataset XML
    /// </summary>
    [XmlType(Namespace = "http://cliq.shared.solrirex.com/cwm/export/ElectronicPlugReferenceType", TypeName = "entry")]
    public class XMLCylinderAuditTrailEntry
    {
        // Public constructor for this class, does nothing
        public XMLCylinderAuditTrailEntry()
        {
            // No implementation
        }
    }

    /// <summary>
    /// XMLKeyAuditTrailEntry object to serialise into the dataset XML
    /// </summary>
    [XmlType(TypeName = "entry")]
    public class XMLKeyAuditTrailEntry
    {
        // Public constructor for this class, does nothing
        public XMLKeyAuditTrailEntry()
        {
            // No implementation
        }
    }


    /// <summary>
    /// C# list of XMLCylinderAuditTrail objects, not serialisable to dataset XML hence no attributes or elements specified
    /// </summary>
    public class XMLCylinderAuditTrails : List<XMLCylinderAuditTrail>
    {
        /// <summary>
        /// Public constructor for this class, does nothing
        /// </summary>
        public XMLCylinderAuditTrails()
        {
            // No implementation
        }
    }

    /// <summary>
    /// C# list of XMLKeyAuditTrail objects, not serialisable to dataset XML hence no attributes or elements specified
    /// </summary>
    public class XMLKeyAuditTrails : List<XMLKeyAuditTrail>
    {
        /// <summary>
        /// Public constructor for this class, does nothing
        /// </summary>
        public XMLKeyAuditTrails()
        {
            // No implementation
        }
    }

    /// <summary>
    /// XMLKeyGroupReference object to serialise into the dataset XML for the 
    /// <group> element
    /// </summary>
    public class XMLKeyGroupReference
    {
        // Private field properties
        private string _Ref;

        /// <summary>
        /// Element attribute that will be serialised to the LSM dataset XML for the
        /// <group> element, it is essentially the element identifier
        /// </summary>
        [XmlAttribute("element")]
        public string Element { get { return "authorisedKeycuttingList"; } set { } }

        /// <summary>
        /// Reference to the group record in the datasource
        /// </summary>
        [XmlAttribute("ref")]
        public string Ref { get { return _Ref; } set { _Ref = value; } }
    }

    /// <summary>
    /// XMLKeyCuttingReference object to serialise into the dataset XML for the
    /// <keyCuttingReferences> element
    /// </summary>
    public class XMLKeyCuttingReference
    {
        // Private field properties
        private string _Ref;

        // Public constructor for the XMLKeyCuttingReference class
        public XMLKeyCuttingReference()
        {
            // Set the reference to default return of an empty string
            Ref = "";
        }

        /// <summary>
        /// Element attribute that will be serialised to the LSM dataset XML for the
        /// <keyCuttingReferences> element, it is essentially the element identifier
        /// </summary>
        [XmlAttribute("element")]
        public string Element { get { return "existingKeyCuttingList"; } set { } }

        /// <summary>
        /// The unique reference number for the key cutting data record that will be serialised to
        /// the element
        /// </summary>
        [XmlAttribute("ref")]
        public string Ref { get { return _Ref; } set { _Ref = value; } }
    }

    /// <summary>
    /// XMLCylinderGroups object that is C# list of XMLCylinderGroup, no serialisation
    /// </summary>
    public class XMLCylinderGroups : List<XMLCylinderGroup>
    {
        /// <summary>
        /// Public constructor for the XMLCylinderGroups list
        /// </summary>
        public XMLCylinderGroups()
        {
            // No implementation
        }
    }

    /// <summary>
    /// XMLCylinderGroup object to serialise to the LSM dataset, more specifically for the cylinder group element
    /// </summary>
    [XmlType("cylinderGroup")]
    public class XMLCylinderGroup
    {
        /// <summary>
        /// ID starts as "" rather than null, so the id attribute is written empty when it is not
        /// set.
        /// </summary>
        private string _ID;
        /// <summary>
        /// UpdatedInVersion stays 0 from construction. Together with UpdatedInVersionSpecified this
        /// keeps the attribute out of the output until a value greater than 0 is set. For example,
        /// 0 leaves the attribute out and 5 writes updatedInVersion="5". A negative value is left
        /// out as well.
        /// </summary>
        private long _UpdatedInVersion;
        private string _Name;
        private XMLCylinderDeviceType _DeviceType;
        private int _GR;
        /// <summary>
        /// The constructor creates this list, so an empty &lt;requiredKeyCuttings&gt; wrapper is
        /// written for a new group unless the list is replaced with null.
        /// </summary>
        private XMLAuthorisedKeyCuttings _RequiredKeyCutting;
        private Boolean _FuturePlanned;

        /// <summary>
        /// Public constructor for the XMLCylinderGroup class
        /// </summary>
        public XMLCylinderGroup()
        {
            // Initialise private fields to defaults
            ID = "";
            // Name starts as "" rather than null, so <name> is written as an empty element instead
            // of being left out.
            Name = "";
            // FuturePlanned and GR are always written, so these defaults appear in the output as
            // false and 0.
            FuturePlanned = false;
            GR = 0;
            // A new group is written with CONSTRUCTION_LOCK as its device type unless the caller
            // sets a different one.
            DeviceType = XMLCylinderDeviceType.CONSTRUCTION_LOCK;

            // Initial required key cutting references list
            RequiredKeyCutting = new XMLAuthorisedKeyCuttings();
        }

        /// <summary>
        /// ID attribute to serialise to the LSM dataset, specifies what group the serialised
        /// data is for
        /// </summary>
        [XmlAttribute("id")]
        public string ID { get { return _ID; } set { _ID = value; } }

        /// <summary>
        /// UpdatedInVersion attribute to serialise to LSM dataset, this is needed but can be
        /// set to 0 if not required.
        /// </summary>
        [XmlAttribute("updatedInVersion")]
        public long UpdatedInVersion { get { return _UpdatedInVersion; } set { _UpdatedInVersion = value; } }

        /// <summary>
        /// The group name to serialise to the LSM dataset in the <name> element
        /// </summary>
        [XmlElement("name")]
        public string Name { get { return _Name; } set { _Name = value; } }

        /// <summary>
        /// The device type to serialise to the LSM dataset in the <deviceType> element
        /// </summary>
        [XmlElement("deviceType")]
        public XMLCylinderDeviceType DeviceType { get { return _DeviceType; } set { _DeviceType = value; } }

        /// <summary>
        /// The GR to serialise to the LSM dataset in <gr> tag
        /// </summary>
        [XmlElement("gr")]
        public int GR { get { return _GR; } set { _GR = value; } }

        /// <summary>
        /// The required key cutting reference list to serialise to the LSM dataset in the <requiredKeyCuttings> element
        /// </summary>
        [XmlArray(ElementName = "requiredKeyCuttings")]
        public XMLAuthorisedKeyCuttings RequiredKeyCutting { get { return _RequiredKeyCutting; } set { _RequiredKeyCutting = value; } }

        /// <summary>
        /// Whether these send information is planned for the future, to serialise to the LSM dataset in the <futurePlanned> element
        /// </summary>
        [XmlElement("futurePlanned")]
        public Boolean FuturePlanned { get { return _FuturePlanned; } set { _FuturePlanned = value; } }

        // For backwards compatibility with the FileHandler
        // The serialiser checks for UpdatedInVersionSpecified and only writes the attribute when it is greater than 0
        public Boolean UpdatedInVersionSpecified { get { return UpdatedInVersion > 0; } }

        // For backwards compatibility with FileHandler (for XmlSerialiser ignore)
        // For this property need to ignore serialisation because the serialiser checks for RequiredKeyCuttingSpecified if present
        private Boolean RequiredKeyCuttingSpecified { get { return RequiredKeyCutting.Count > 0; } }
    }

    /// <summary>
    /// The C# list of key cutting references, not serialisable to dataset XML hence no attributes or elements specified
    /// </summary>
    public class XMLKeyCuttingReferences : List<XMLKeyCuttingReference>
    {
        /// <summary>
        /// Public constructor for this class, does nothing
        /// </summary>
        public XMLKeyCuttingReferences()
        {
            // No implementation
        }
    }

    /// <summary>
    /// XMLCylinders object that is a C# list of XMLCylinder objects. This is not
    /// serialised to the dataset XML
    /// </summary>
    public class XMLCylinders : List<XMLCylinder>
    {
        /// <summary>
        /// Public constructor for the XMLCylinders class, does nothing
        /// </summary>
        public XMLCylinders()
        {
            // No implementation
        }
    }
}
