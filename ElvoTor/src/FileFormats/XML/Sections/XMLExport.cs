/*
 * Defines the classes that XmlSerializer maps to and from an export XML document. XMLExport is the
 * root element: it carries version and origin attributes plus one child per collection, and
 * XMLVisitor is one entry of the visitors collection. The two List subclasses give the serializer
 * typed collections to fill on read and to write as wrapped arrays, one child element per item.
 * Each optional member has a read-only partner ending in Specified that the serializer checks when
 * writing. That leaves out empty strings, non-positive versions and empty collections instead of
 * writing empty nodes.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace ElvoTor.FileFormats.XML.Sections
{
    /// <summary> A visitor stored in a CLIQ Export XML file. </summary>
    [XmlType(TypeName = "visitor")]
    public class XMLVisitor
    {
        /// <summary> Default constructor. </summary>
        public XMLVisitor()
        {
            // ID, FirstName and Surname have no Specified partner, so starting them empty means a
            // new visitor still writes an empty id attribute and empty firstName and surname
            // elements rather than dropping them. Title does have a partner, so its empty start
            // value is omitted on write.
            ID = "";
            FirstName = "";
            Surname = "";
            Title = "";
        }

        /// <summary>
        /// Always written because nothing suppresses it; when null the serializer leaves the
        /// attribute out, which is why the constructor sets it.
        /// </summary>
        [XmlAttribute("id")]
        public string ID { get; set; }

        /// <summary>
        /// Written only when positive, per UpdatedInVersionSpecified; the default of 0 leaves the
        /// attribute out entirely.
        /// </summary>
        [XmlAttribute("updatedInVersion")]
        public long UpdatedInVersion { get; set; }

        /// <summary>
        /// Not set by the constructor, so it starts null and is omitted until given a non-empty
        /// value.
        /// </summary>
        [XmlElement("identifier")]
        public string Identifier { get; set; }

        [XmlElement("title")]
        public string Title { get; set; }

        [XmlElement("firstName")]
        public string FirstName { get; set; }

        [XmlElement("surname")]
        public string Surname { get; set; }

        [XmlElement("email")]
        public string Email { get; set; }

        [XmlElement("phone")]
        public string Phone { get; set; }

        [XmlElement("mobilePhone")]
        public string MobilePhone { get; set; }

        [XmlElement("company")]
        public string Company { get; set; }

        [XmlElement("department")]
        public string Department { get; set; }

        [XmlElement("companyAddress")]
        public string CompanyAddress { get; set; }

        [XmlElement("location")]
        public string Location { get; set; }

        [XmlElement("street")]
        public string Street { get; set; }

        [XmlElement("zipCode")]
        public string ZipCode { get; set; }

        [XmlElement("city")]
        public string City { get; set; }

        [XmlElement("state")]
        public string State { get; set; }

        [XmlElement("country")]
        public string Country { get; set; }

        [XmlElement("language")]
        public string Language { get; set; }

        [XmlElement("region")]
        public string Region { get; set; }

        [XmlElement("job")]
        public string Job { get; set; }

        [XmlElement("notes")]
        public string Notes { get; set; }

        /// <summary>
        /// The serializer pairs a property named XSpecified with member X and writes X only when
        /// this returns true. For the version number the test is numeric: 0 or -1 gives false and
        /// the attribute is skipped, 7 gives true.
        /// </summary>
        public bool UpdatedInVersionSpecified { get { return UpdatedInVersion > 0L; } }
        /// <summary>
        /// Every string test from here on uses IsNullOrEmpty, so null and "" both suppress the
        /// element, while a string of spaces is still written.
        /// </summary>
        public bool IdentifierSpecified { get { return !String.IsNullOrEmpty(Identifier); } }
        public bool TitleSpecified { get { return !String.IsNullOrEmpty(Title); } }
        public bool EmailSpecified { get { return !String.IsNullOrEmpty(Email); } }
        public bool PhoneSpecified { get { return !String.IsNullOrEmpty(Phone); } }
        public bool MobilePhoneSpecified { get { return !String.IsNullOrEmpty(MobilePhone); } }
        public bool CompanySpecified { get { return !String.IsNullOrEmpty(Company); } }
        public bool DepartmentSpecified { get { return !String.IsNullOrEmpty(Department); } }
        public bool CompanyAddressSpecified { get { return !String.IsNullOrEmpty(CompanyAddress); } }
        public bool LocationSpecified { get { return !String.IsNullOrEmpty(Location); } }
        public bool StreetSpecified { get { return !String.IsNullOrEmpty(Street); } }
        public bool ZipCodeSpecified { get { return !String.IsNullOrEmpty(ZipCode); } }
        public bool CitySpecified { get { return !String.IsNullOrEmpty(City); } }
        public bool StateSpecified { get { return !String.IsNullOrEmpty(State); } }
        public bool CountrySpecified { get { return !String.IsNullOrEmpty(Country); } }
        public bool LanguageSpecified { get { return !String.IsNullOrEmpty(Language); } }
        public bool RegionSpecified { get { return !String.IsNullOrEmpty(Region); } }
        public bool JobSpecified { get { return !String.IsNullOrEmpty(Job); } }
        public bool NotesSpecified { get { return !String.IsNullOrEmpty(Notes); } }
    }

    /// <summary> Array of XMLKeyGroup objects </summary>
    public class XMLKeyGroups : List<XMLKeyGroup>
    {
        /// <summary> Default constructor </summary>
        public XMLKeyGroups() : base() { }
    }

    /// <summary> Array of XMLVisitor objects </summary>
    public class XMLVisitors : List<XMLVisitor>
    {
        /// <summary> Default constructor </summary>
        public XMLVisitors() : base() { }
    }

    /// <summary>
    /// A class for reading and writing CLIQ Export XML files.
    /// </summary>
    [XmlType(Namespace = XMLExport.kNamespace_2022)]
    [XmlRoot(Namespace = XMLExport.kNamespace_2022, ElementName = "export")]
    public class XMLExport
    {
        #region Namespace

        /// <summary>
        /// Shared by the XmlType and XmlRoot attributes on this class, so the root export element
        /// is written in this namespace. Deserializing a document whose root export element is in a
        /// different namespace fails instead of yielding an empty export.
        /// </summary>
        private const string kNamespace_2022 = "http://cliq.shared.solrirex.com/cwm/export";

        #endregion

        #region Constructors

        /// <summary> Default constructor. </summary>
        public XMLExport()
        {
            // Every collection is created here because the Specified properties below call Count
            // and HasElements on them without null checks. A freshly built export therefore writes
            // only its attributes and mksInfo until items are added. Source, Generator and MKSID
            // start empty and, having no Specified partners, are written as empty attributes;
            // SchemaVersion and ExportVersion are always written, as 0 by default.
            Source = "";
            Generator = "";
            MKSID = "";
            // MKSInfo has no Specified partner, so an mksInfo element is written for every export,
            // even one built by this constructor alone.
            MKSInfo = new XMLMKSInfo();
            KeyCuttings = new XMLKeyCuttings();
            Employees = new XMLEmployees();
            Visitors = new XMLVisitors();
            KeyGroups = new XMLKeyGroups();
            MechanicalKeys = new XMLMechanicalKeys();
            Cylinders = new XMLCylinders();
            ElectronicKeys = new XMLElectronicKeys();
            RemotePDs = new XMLRemotePDs();
            KeyAccesses = new XMLKeyAccesses();
            CylinderAccesses = new XMLCylinderAccesses();
            UnprogrammedElements = new XMLUnprogrammedElements();
            KeyHandOuts = new XMLKeyHandOuts();
            CylinderGroups = new XMLCylinderGroups();
        }

        #endregion

        #region Attributes

        /// <summary> The schema version of the export file. </summary>
        [XmlAttribute("schemaVersion")]
        public int SchemaVersion { get; set; }

        /// <summary> The version of the export. </summary>
        [XmlAttribute("exportVersion")]
        public long ExportVersion { get; set; }

        /// <summary> The application that generated the export file. </summary>
        [XmlAttribute("source")]
        public string Source { get; set; }

        /// <summary> The managing application that generated the export file. </summary>
        [XmlAttribute("generator")]
        public string Generator { get; set; }

        /// <summary> The Master Key System ID. </summary>
        [XmlAttribute("mksId")]
        public string MKSID { get; set; }

        #endregion

        #region Elements

        /// <summary> Information about the master key system. </summary>
        [XmlElement("mksInfo")]
        public XMLMKSInfo MKSInfo { get; set; }

        /// <summary> Key cuttings for mechanical keys. </summary>
        [XmlArray(ElementName = "keyCuttings")]
        public XMLKeyCuttings KeyCuttings { get; set; }

        /// <summary> Employees. </summary>
        [XmlArray(ElementName = "employees")]
        public XMLEmployees Employees { get; set; }

        /// <summary> Visitors. </summary>
        [XmlArray(ElementName = "visitors")]
        public XMLVisitors Visitors { get; set; }

        /// <summary> Key Groups. </summary>
        [XmlArray(ElementName = "keyGroups")]
        public XMLKeyGroups KeyGroups { get; set; }

        /// <summary> Mechanical keys. </summary>
        [XmlArray(ElementName = "mechanicalKeys")]
        public XMLMechanicalKeys MechanicalKeys { get; set; }

        /// <summary> Cylinder Groups. </summary>
        [XmlArray(ElementName = "cylinderGroups")]
        public XMLCylinderGroups CylinderGroups { get; set; }

        /// <summary> Cylinders. </summary>
        [XmlArray(ElementName = "cylinders")]
        public XMLCylinders Cylinders { get; set; }

        /// <summary> Electronic keys. </summary>
        [XmlArray(ElementName = "electronicKeys")]
        public XMLElectronicKeys ElectronicKeys { get; set; }

        /// <summary> Remote PDs. </summary>
        [XmlArray(ElementName = "remotePds")]
        public XMLRemotePDs RemotePDs { get; set; }

        /// <summary> Authorisations stored in keys. </summary>
        [XmlArray(ElementName = "authorisationsInKeys")]
        public XMLKeyAccesses KeyAccesses { get; set; }

        /// <summary> Authorisations stored in cylinders. </summary>
        [XmlArray(ElementName = "authorisationsInCylinders")]
        public XMLCylinderAccesses CylinderAccesses { get; set; }

        /// <summary> Unprogrammed elements. </summary>
        [XmlElement(ElementName = "unprogrammedElements")]
        public XMLUnprogrammedElements UnprogrammedElements { get; set; }

        /// <summary> Key handover history. </summary>
        [XmlArray(ElementName = "keysHandoverHistory")]
        public XMLKeyHandOuts KeyHandOuts { get; set; }

        /// <summary>
        /// Each wrapped collection is omitted while it holds no items. For example, an export with
        /// three employees and no visitors writes an employees wrapper containing three children
        /// but no visitors wrapper at all.
        /// </summary>
        public bool KeyCuttingsSpecified { get { return KeyCuttings.Count > 0; } }
        public bool EmployeesSpecified { get { return Employees.Count > 0; } }
        public bool VisitorsSpecified { get { return Visitors.Count > 0; } }
        public bool KeyGroupsSpecified { get { return KeyGroups.Count > 0; } }
        public bool MechanicalKeysSpecified { get { return MechanicalKeys.Count > 0; } }
        public bool CylinderGroupsSpecified { get { return CylinderGroups.Count > 0; } }
        public bool CylindersSpecified { get { return Cylinders.Count > 0; } }
        public bool ElectronicKeysSpecified { get { return ElectronicKeys.Count > 0; } }
        public bool RemotePDsSpecified { get { return RemotePDs.Count > 0; } }
        public bool KeyAccessesSpecified { get { return KeyAccesses.Count > 0; } }
        public bool CylinderAccessesSpecified { get { return CylinderAccesses.Count > 0; } }
        /// <summary>
        /// UnprogrammedElements is mapped as a single element rather than a list, so whether it
        /// appears is decided by its own HasElements call instead of a count.
        /// </summary>
        public bool UnprogrammedElementsSpecified { get { return UnprogrammedElements.HasElements(); } }
        public bool KeyHandOutsSpecified { get { return KeyHandOuts.Count > 0; } }

        #endregion
    }
}
