/*
 * Maps an authorisedCylinderGroup reference whose element attribute always reads cylinderGroup;
 * the setter discards parsed values.
 */
using System.Xml.Serialization;
namespace ElvoTor.FileFormats.XML.Sections;
[XmlType(TypeName = "authorisedCylinderGroup")]
public class XMLAuthorisedCylinderGroup
{
    [XmlAttribute("element")]
    public string Element { get => "cylinderGroup"; set { } }

    [XmlAttribute("ref")]
    public string Ref { get; set; }
}
