/*
 * Empty type that serializes as a keyLessPlug element with no content.
 */
using System.Xml.Serialization;

namespace ElvoTor.FileFormats.XML.Sections
{
    [XmlType(TypeName = "keyLessPlug")]
    public class XMLKeyLessPlug
    {
        public XMLKeyLessPlug()
        {

        }
    }
}
