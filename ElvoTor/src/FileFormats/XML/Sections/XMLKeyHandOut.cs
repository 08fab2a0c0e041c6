/*
 * Maps a key's handover history to XML: the element and ref it applies to, past key holders and
 * the current one, with XMLKeyHandOuts as a list of such records.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ElvoTor.FileFormats.XML.Sections
{
    [XmlType(TypeName = "keyHandoverHistory")]
    public class XMLKeyHandOut
    {
        public XMLKeyHandOut()
        {
            this.KeyHolders = new XMLHandOutKeyHolders();
        }
        [XmlAttribute("element")]
        public string Element { get; set; }

        [XmlAttribute("ref")]
        public string Ref { get; set; }


        [XmlElement("keyHolder")]
        public XMLHandOutKeyHolders KeyHolders { get; set; }

        [XmlElement("currentKeyHolder")]
        public XMLHandOutCurrentKeyHolder CurrentKeyHolder { get; set; }

        /// <summary>
        /// With zero holders the keyHolder content is omitted; the constructor's object keeps Count
        /// from failing.
        /// </summary>
        public bool KeyHoldersSpecified { get { return this.KeyHolders.Count > 0; } }
    }

    public class XMLKeyHandOuts : List<XMLKeyHandOut>
    {
    }
}
