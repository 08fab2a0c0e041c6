/*
 * Maps a key group to XML for XmlSerializer, holding its name, device type, gr value and a
 * reference to a key cutting. The constructor creates an empty cutting reference so the cutting
 * check below has an object to read.
 */
using ElvoTor.FileFormats.XML.Types;
using System;
using System.Xml.Serialization;

namespace ElvoTor.FileFormats.XML.Sections
{
    [XmlType(TypeName = "keyGroup")]
    public class XMLKeyGroup
    {
        public XMLKeyGroup()
        {
            this.ID = "";
            this.Name = "";
            this.KeyCuttingReference = new XMLKeyCuttingReference();
            this.FuturePlanned = false;

        }
        [XmlAttribute("id")]
        public string ID { get; set; }

        [XmlAttribute("updatedInVersion")]
        public long UpdatedInVersion { get; set; }
        
        [XmlElement("name")]
        public string Name { get; set; }

        [XmlElement("deviceType")]
        public XMLKeyDeviceType DeviceType { get; set; }


        [XmlElement("gr")]
        public int GR { get; set; }

        [XmlElement("cutting")]
        public XMLKeyCuttingReference KeyCuttingReference { get; set; }


        [XmlElement("brokenSid")]
        public bool BrokenSID { get; set; }


        [XmlElement("futurePlanned")]
        public bool FuturePlanned { get; set; }

        public bool UpdatedInVersionSpecified { get { return this.UpdatedInVersion > 0; } }
        /// <summary>
        /// The cutting element is written only when Ref has non-whitespace text, so "  " counts as
        /// unset; a null Ref would throw here.
        /// </summary>
        public bool KeyCuttingReferenceSpecified { get { return this.KeyCuttingReference.Ref.Trim() != ""; } }
    }
}
