/*
 * Maps one cylinder record to and from XML through XmlSerializer, with id and version as
 * attributes and everything else as child elements. The constructor fills sentinel defaults (empty
 * strings, -1 numbers, new side and cutting objects) that the read-only *Specified properties
 * test, so members left at those defaults are not written. Side B, the broken flag and tags appear
 * only when they carry data.
 */
using ElvoTor.FileFormats.XML.Types;
using System.Xml.Serialization;

namespace ElvoTor.FileFormats.XML.Sections
{
    [XmlType(TypeName = "cylinder")]
    public class XMLCylinder
    {
        public XMLCylinder()
        {
            this.ID = "";
            this.Name = "";
            this.Marking = "";
            // -1 marks the offset and line number as unset; their Specified properties require
            // zero or above, so these defaults keep both elements out of the output.
            this.TimeZoneOffset = -1;
            this.LineNumber = -1;
            this.AuthorisedKeyCuttings = new XMLAuthorisedKeyCuttings();
            // Both sides are created up front because SideBSpecified reads SideB without a null
            // check; setting SideB to null makes that getter throw.
            this.SideA = new XMLCylinderSide();
            this.SideB = new XMLCylinderSide();
            this.FuturePlanned = false;
            this.Broken = false;
        }

        [XmlAttribute("id")]
        public string ID { get; set; }

        [XmlAttribute("updatedInVersion")]
        public long UpdatedInVersion { get; set; }


        [XmlElement("name")]
        public string Name { get; set; }

        [XmlElement("marking")]
        public string Marking { get; set; }

        [XmlElement("broken")]
        public bool Broken { get; set; }

        [XmlElement("model")]
        public string Model { get; set; }


        [XmlElement("secondName")]
        public string SecondName { get; set; }

        [XmlElement("secondMarking")]
        public string SecondMarking { get; set; }

        [XmlElement("lineNumber")]
        public int LineNumber { get; set; }

        [XmlElement("location")]
        public string Location { get; set; }

        [XmlElement("timeZoneOffset")]
        public int TimeZoneOffset { get; set; }

        [XmlElement("inventoryStatus")]
        public XMLInventoryStatus InventoryStatus { get; set; }

        [XmlArray(ElementName = "authorisedKeyCuttings")]
        public XMLAuthorisedKeyCuttings AuthorisedKeyCuttings { get; set; }

        [XmlElement("sideA")]
        public XMLCylinderSide SideA { get; set; }

        [XmlElement("sideB")]
        public XMLCylinderSide SideB { get; set; }

        [XmlArray(ElementName = "tags")]
        public XMLTags Tags { get; set; }

        [XmlElement("futurePlanned")]
        public bool FuturePlanned { get; set; }


        public bool ModelSpecified { get { return !string.IsNullOrEmpty(this.Model); } }
        private bool SecondNameSpecified { get { return !string.IsNullOrEmpty(this.SecondName); } }
        public bool SecondMarkingSpecified { get { return !string.IsNullOrEmpty(this.SecondMarking); } }

        public bool LineNumberSpecified { get { return this.LineNumber >= 0; } }

        public bool LocationSpecified { get { return !string.IsNullOrEmpty(this.Location); } }
        public bool TimeZoneOffsetSpecified { get { return this.TimeZoneOffset >= 0; } }
        /// <summary>
        /// UpdatedInVersion gets no constructor value, so it starts at 0 and the attribute is
        /// written only once a version above zero is set.
        /// </summary>
        public bool UpdatedInVersionSpecified { get { return this.UpdatedInVersion > 0; } }

        public bool SideASpecified { get { return true; } }
        /// <summary>
        /// Side B is left out when its plug type is None, or when it is KeyLess with Length equal
        /// to ""; a KeyLess side whose Length is null still passes and is written.
        /// </summary>
        public bool SideBSpecified
        {
            get
            {
                if (this.SideB.PlugType == XMLCylinderPlugType.None)
                {
                    return false;
                }
                if (this.SideB.PlugType == XMLCylinderPlugType.KeyLess)
                {
                    if (this.SideB.Length == "")
                    {
                        return false;
                    }
                }
                return true;
            }

        }

        public bool AuthorisedKeyCuttingsSpecified { get { return true; } }
        /// <summary>
        /// Broken is written only when true; a false value is expressed by the element being
        /// absent.
        /// </summary>
        public bool BrokenSpecified { get { return this.Broken; } }
        public bool TagsSpecified
        {
            get
            {
                if (this.Tags == null) return false;
                return this.Tags.Count > 0;
            }
        }
    }
}
