/*
 * Classes here map electronic keys, cylinder authorisations, key holder hand-outs and plug
 * configuration to XML through XmlSerializer attributes. Optional output relies on the
 * serializer's convention that a public bool property named after a member plus "Specified"
 * decides whether that member is written. Constructors set defaults that these Specified getters
 * test against, so a freshly built object leaves those elements out until real values are
 * assigned. Fixed "element" attributes return a constant and, in most classes, have an empty
 * setter so a value read back from XML is dropped. Collections are plain List subclasses so they
 * can be named as serializable types.
 */
using ElvoTor.FileFormats.XML.Types;
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace ElvoTor.FileFormats.XML.Sections
{
    [XmlType("cOptionFlags")]
    public class XMLCOptionFlags
    {
        public XMLCOptionFlags() { }
    

        [XmlElement("cylinderGroupsEnabled")]
        public bool CylinderGroupsEnabled { get; set; }
    }



    /// <summary>
    /// Holds one cylinder side, addressed by Side and Ref, together with the authorised keys,
    /// authorised key groups and unauthorised keys for that side.
    /// </summary>
    [XmlType(TypeName = "authorisationsInCylinder")]
    public class XMLCylinderAccess
    {
        public XMLCylinderAccess()
        {
            // All three collections are created here because the Specified getters below call
            // Count on them; assigning null to any of them would make serialization throw.
            LOAKElecKeys = new XMLAuthorisedElectronicKeys();
            LOAKGroups = new XMLAuthorisedKeyGroups();
            LOUKElecKeys = new XMLUnauthorisedElectronicKeys();
        }


        [XmlAttribute("element")]
        public string Element { get { return "cylinder"; } set { // to avoid errors trying to set a read-only property during deserialization
            }}

        [XmlAttribute("side")]
        public XMLCylinderSideType Side { get; set; }

        [XmlAttribute("ref")]
        public string Ref { get; set; }

        [XmlElement("authorisedKeyGroup")]
        public XMLAuthorisedKeyGroups LOAKGroups { get; set; }

        [XmlElement("authorisedElectronicKey")]
        public XMLAuthorisedElectronicKeys LOAKElecKeys { get; set; }

        [XmlElement("unauthorisedElectronicKey")]
        public XMLUnauthorisedElectronicKeys LOUKElecKeys { get; set; }


        /// <summary>
        /// Each collection is written only when it holds at least one entry, so an empty list
        /// leaves its element out rather than writing an empty one.
        /// </summary>
        public bool LOAKElecKeysSpecified { get => LOAKElecKeys.Count > 0; }
        public bool LOAKGroupsSpecified { get => LOAKGroups.Count > 0; }
        public bool LOUKElecKeysSpecified { get => LOUKElecKeys.Count > 0; }
    }

    public class XMLCylinderAccesses : List<XMLCylinderAccess>
    {
        public XMLCylinderAccesses() { }
    }

    /// <summary>
    /// Points to a cylinder side by Side and Ref, qualified with the given XML namespace; unlike
    /// XMLCylinderAccess it carries no authorisation lists.
    /// </summary>
    [XmlType("cylinder", Namespace = "http://cliq.shared.solrirex.com/cwm/export/ElectronicPlugReferenceType")]
    public class XMLCylinderReference
    {
        public XMLCylinderReference() { }

        [XmlAttribute("element")]
        public string Element { get { return "cylinder"; } }

        [XmlAttribute("side")]
        public XMLCylinderSideType Side { get; set; }

        [XmlAttribute("ref")]
        public string Ref { get; set; }
    }


    [XmlType(TypeName = "electronicPlugConfiguration")]
    public class XMLElectronicPlugConfiguration
    {
        public XMLElectronicPlugConfiguration()
        {
            // With the empty default, COptionsSpecified is false and no cOptions element is
            // written until a non-empty value is set.
            COptions = "";  // default
        }



        [XmlElement("cOptions")]
        public string COptions { get; set; }


        // ignored members
        public bool COptionsSpecified { get => COptions != ""; }
    }





    [XmlType(TypeName = "currentKeyHolder")]
    public class XMLHandOutCurrentKeyHolder
    {
        public XMLHandOutCurrentKeyHolder() { }


        [XmlIgnore]
        public XMLKeyHolderType KeyHolderType { get; set; }

        /// <summary>
        /// The value follows KeyHolderType, which is not serialized itself; anything other than Employee
        /// is written as "unauthorisedKeyHolder". The empty setter makes the property serializable,
        /// and a read value is discarded.
        /// </summary>
        [XmlAttribute("element")]
        public string Element { get { if (KeyHolderType == XMLKeyHolderType.Employee) return "authorisedKeyHolder"; else return "unauthorisedKeyHolder"; } set { } }

        [XmlAttribute("ref")]
        public string Ref { get; set; }

        /// <summary>
        /// The hand-out date is written unconditionally, while the hand-in date below is optional.
        /// </summary>
        [XmlElement("handOutDate")]
        public DateTime HandOutDate { get; set; }

        /// <summary>
        /// A hand-in date left at DateTime.MinValue means none was recorded, and
        /// HandInDateSpecified then keeps the element out.
        /// </summary>
        [XmlElement("handInDate")]
        public DateTime HandInDate { get; set; }


        // ignored members
        public bool HandInDateSpecified { get => HandInDate != DateTime.MinValue; }
    }
    /// <summary>
    /// Differs from XMLHandOutCurrentKeyHolder in that both dates are optional; each is written
    /// only when it differs from DateTime.MinValue.
    /// </summary>
    [XmlType(TypeName = "keyHolder")]
    public class XMLHandOutKeyHolder
    {
        public XMLHandOutKeyHolder() { }


        [XmlIgnore]
        public XMLKeyHolderType KeyHolderType { get; set; }

        /// <summary>
        /// Follows the same mapping as the current key holder: Employee gives
        /// "authorisedKeyHolder", any other type gives "unauthorisedKeyHolder", and a value read
        /// back is discarded.
        /// </summary>
        [XmlAttribute("element")]
        public string Element { get { if (KeyHolderType == XMLKeyHolderType.Employee) return "authorisedKeyHolder"; else return "unauthorisedKeyHolder"; } set { } }

        [XmlAttribute("ref")]
        public string Ref { get; set; }

        [XmlElement("handOutDate")]
        public DateTime HandOutDate { get; set; }

        [XmlElement("handInDate")]
        public DateTime HandInDate { get; set; }


        // ignored members
        public bool HandOutDateSpecified { get => HandOutDate != DateTime.MinValue; }
        public bool HandInDateSpecified { get => HandInDate != DateTime.MinValue; }
    }
    public class XMLHandOutKeyHolders : List<XMLHandOutKeyHolder>
    {
        public XMLHandOutKeyHolders() { }
    }





    


    /// <summary>
    /// Start and end times are kept as strings and written exactly as given, with no parsing or
    /// range check here.
    /// </summary>
    public class XMLDayTimeWindow
    {
        public XMLDayTimeWindow()
        {
        }

        [XmlElement(ElementName = "startTime")]
        public string StartTime { get; set; }

        [XmlElement(ElementName = "endTime")]
        public string EndTime { get; set; }
    }





    [XmlType(TypeName = "electronicKey")]
    public class XMLElectronicKey
    {
        /// <summary>
        /// These defaults are the values the Specified getters treat as absent, so a new key writes
        /// none of the optional elements they guard.
        /// </summary>
        public XMLElectronicKey()
        {
            // assign default values as background for previous programmer's code
            this.ID = "";
            this.Name = "";
            this.Marking = "";
            // A value of -1 makes LineNumberSpecified false; any value of 0 or more is written, so
            // line number 0 still appears in the output.
            this.LineNumber = -1;
            this.KeyGroupReference = new XMLKeyGroupReference();
            this.Firmware = new XMLFirmwareInformation();
            this.ListSizes = new XMLListSizes();
            this.UserKeyConfiguration = new XMLUserKeyConfiguration();
            // A value of -1 makes KSysEncryptionIndexSpecified false; an index of 0 counts as
            // present and is written.
            this.KSysEncryptionIndex = -1;
            this.FuturePlanned = false;
        }



        [XmlAttribute("id")]
        public string ID { get; set; }

        [XmlAttribute("updatedInVersion")]
        public long UpdatedInVersion { get; set; }

        [XmlElement("name")]
        public string Name { get; set; }

        [XmlElement("marking")]
        public string Marking { get; set; }

        [XmlElement("lost")]
        public bool Lost { get; set; }

        [XmlElement("broken")]
        public bool Broken { get; set; }

        [XmlElement("secondMarking")]
        public string SecondMarking { get; set; }

        [XmlElement("lineNumber")]
        public int LineNumber { get; set; }

        [XmlElement("group")]
        public XMLKeyGroupReference KeyGroupReference { get; set; }

        [XmlElement("uid")]
        public int UID { get; set; }

        [XmlElement("asicVersion")]
        public XMLASICVersion ASICVersion { get; set; }

        [XmlElement("quartz")]
        public bool Quartz { get; set; }

        [XmlElement("bluetoothSupported")]
        public bool BluetoothSupported { get; set; }

        [XmlElement("firmware")]
        public XMLFirmwareInformation Firmware { get; set; }

        [XmlElement("listSizes")]
        public XMLListSizes ListSizes { get; set; }

        [XmlIgnore]
        public bool IsUserKey { get; set; }

        [XmlElement("userKeyConfiguration")]
        public XMLUserKeyConfiguration UserKeyConfiguration { get; set; }

        [XmlElement("inactive")]
        public bool Inactive { get; set; }

        [XmlElement("ksys")]
        public string KSys { get; set; }

        [XmlElement("ksysEncryptionIndex")]
        public int KSysEncryptionIndex { get; set; }

        [XmlArray(ElementName = "tags")]
        public XMLTags Tags { get; set; }

        [XmlElement("futurePlanned")]
        public bool FuturePlanned { get; set; }


        // ignored members
        public bool SecondMarkingSpecified { get => !string.IsNullOrEmpty(this.SecondMarking); }
        public bool LineNumberSpecified { get => this.LineNumber > -1; }
        /// <summary>
        /// bluetoothSupported and inactive are written only when true; because a missing element
        /// reads back as false, leaving out a false value loses nothing.
        /// </summary>
        public bool BluetoothSupportedSpecified { get => BluetoothSupported; }
        public bool ListSizesSpecified
        {
            get
            {
                // The sizes are written when any one of the three maxima is zero or more, so all
                // three negative leaves the element out, while LOTMaxSize 0 alone is enough to
                // write it. ListSizes must not be null here.
                if (this.ListSizes.LOALMaxSize >= 0 || this.ListSizes.LOTMaxSize >= 0 || this.ListSizes.ScheduleMaxSize >= 0)
                    return true;
                else
                    return false;
            }
        }
        public bool UserKeyConfigurationSpecified { get => IsUserKey; }
        public bool InactiveSpecified { get => Inactive; }
        public bool KSysSpecified { get => !string.IsNullOrEmpty(KSys); }
        public bool KSysEncryptionIndexSpecified { get => KSysEncryptionIndex >= 0; }
        /// <summary>
        /// The default of 0 keeps the updatedInVersion attribute out; only positive versions are
        /// written.
        /// </summary>
        public bool UpdatedInVersionSpecified { get { return this.UpdatedInVersion > 0; } }
    }

    /// <summary>
    /// Refers to a cylinder group by Ref under the fixed element name "cylinderGroup"; Ref starts
    /// empty rather than null.
    /// </summary>
    public class XMLCylinderGroupRef
    {
        public XMLCylinderGroupRef()
        {
            Ref = "";  // default
        }



        [XmlAttribute("element")]
        public string Element { get { return "cylinderGroup"; } set { } }

        [XmlAttribute("ref")]
        public string Ref { get; set; }
    }

    /// <summary>
    /// Keeps the keys in insertion order, which is the order the serializer writes them.
    /// </summary>
    public class XMLElectronicKeys : List<XMLElectronicKey>
    {
        public XMLElectronicKeys() { }
    }
}
