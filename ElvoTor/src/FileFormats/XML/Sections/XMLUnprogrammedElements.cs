/*
 * Groups the elements not yet programmed into one section: key groups, cylinder groups, cylinders,
 * electronic keys, remote PDs and planned authorisations. The constructor creates each collection
 * empty. Each list is written as a wrapped array only when it has items. Planned authorisations
 * use their own HasElements check instead of a count. HasElements reports whether any of the five
 * list sections has items.
 */
namespace ElvoTor.FileFormats.XML.Sections
{
    public class XMLUnprogrammedElements
    {
        private XMLKeyGroups _keyGroups;
        private XMLCylinderGroups _cylinderGroups;
        private XMLCylinders _cylinders;
        private XMLElectronicKeys _electronicKeys;
        private XMLRemotePDs _remotePDs;
        private XMLPlannedAuthorisations _plannedAuthorisations;

        /// <summary>
        /// All six members start non-null because the Specified getters call Count or HasElements
        /// without null checks. Setting one to null makes those getters throw.
        /// </summary>
        public XMLUnprogrammedElements()
        {
            KeyGroups = new XMLKeyGroups();
            Cylinders = new XMLCylinders();
            ElectronicKeys = new XMLElectronicKeys();
            RemotePDs = new XMLRemotePDs();
            CylinderGroups = new XMLCylinderGroups();
            PlannedAuthorisations = new XMLPlannedAuthorisations();
        }

        [System.Xml.Serialization.XmlArray(ElementName = "keyGroups")]
        public XMLKeyGroups KeyGroups
        {
            get => _keyGroups;
            set => _keyGroups = value;
        }

        [System.Xml.Serialization.XmlArray(ElementName = "cylinderGroups")]
        public XMLCylinderGroups CylinderGroups
        {
            get => _cylinderGroups;
            set => _cylinderGroups = value;
        }

        [System.Xml.Serialization.XmlArray(ElementName = "cylinders")]
        public XMLCylinders Cylinders
        {
            get => _cylinders;
            set => _cylinders = value;
        }

        [System.Xml.Serialization.XmlArray(ElementName = "electronicKeys")]
        public XMLElectronicKeys ElectronicKeys
        {
            get => _electronicKeys;
            set => _electronicKeys = value;
        }

        [System.Xml.Serialization.XmlArray(ElementName = "remotePds")]
        public XMLRemotePDs RemotePDs
        {
            get => _remotePDs;
            set => _remotePDs = value;
        }

        /// <summary>
        /// Written as a plain element rather than a wrapped array, so its inner layout comes from
        /// XMLPlannedAuthorisations itself.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "plannedAuthorisations")]
        public XMLPlannedAuthorisations PlannedAuthorisations
        {
            get => _plannedAuthorisations;
            set => _plannedAuthorisations = value;
        }

        public bool KeyGroupsSpecified => KeyGroups.Count > 0;

        public bool CylinderGroupsSpecified => CylinderGroups.Count > 0;

        public bool CylindersSpecified => Cylinders.Count > 0;

        public bool ElectronicKeysSpecified => ElectronicKeys.Count > 0;

        public bool RemotePDsSpecified => RemotePDs.Count > 0;

        public bool PlannedAuthorisationsSpecified => PlannedAuthorisations.HasElements();

        /// <summary>
        /// Covers only the five counted lists and ignores PlannedAuthorisations. A section holding
        /// nothing but planned authorisations therefore returns false.
        /// </summary>
        public bool HasElements() => KeyGroupsSpecified ||
                                     CylinderGroupsSpecified ||
                                     CylindersSpecified ||
                                     ElectronicKeysSpecified ||
                                     RemotePDsSpecified;
    }
}
