/*
 * Maps one mechanical key to XML, with id and version as attributes and name, marking, lost and
 * broken flags, cutting reference and line number as elements. Name, marking, lost, broken and
 * cutting have no Specified property, so they are not filtered; second marking, line number and
 * version are optional.
 */
using System.Xml.Serialization;

namespace ElvoTor.FileFormats.XML.Sections
{
    [XmlType(TypeName = "mechanicalKey")]
    public class XMLMechanicalKey
    {
        public XMLMechanicalKey()
        {
            this.ID = "";
            this.Name = "";
            this.Marking = "";
            this.KeyCuttingReference = new XMLKeyCuttingReference();
            // -1 marks no line number; LineNumberSpecified keeps the element out until a value of
            // zero or more is set.
            this.LineNumber = -1;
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

        [XmlElement("cutting")]
        public XMLKeyCuttingReference KeyCuttingReference { get; set; }

        [XmlElement("lineNumber")]
        public int LineNumber { get; set; }


        public bool SecondMarkingSpecified { get { return !string.IsNullOrEmpty(this.SecondMarking); } }
        public bool LineNumberSpecified { get { return this.LineNumber >= 0; } }
        public bool UpdatedInVersionSpecified { get { return this.UpdatedInVersion > 0; } }
    }
}
