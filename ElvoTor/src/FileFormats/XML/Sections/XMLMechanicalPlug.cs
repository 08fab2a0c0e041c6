/*
 * Empty type that serializes as a mechanicalPlug element with no content.
 */
using System.Xml.Serialization;

namespace ElvoTor.FileFormats.XML.Sections
{
    [XmlType(TypeName = "mechanicalPlug")]
    public class XMLMechanicalPlug
    {
        public XMLMechanicalPlug()
        {

        }
    }
}
