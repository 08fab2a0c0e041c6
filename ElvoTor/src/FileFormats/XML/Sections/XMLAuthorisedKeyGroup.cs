using System;
using System.Xml.Serialization;
namespace ElvoTor.FileFormats.XML.Sections;
[XmlType(TypeName = "authorisedKeyGroup")]
public class XMLAuthorisedKeyGroup
{
    /* <xs:complexType name="authorisedKeyGroup-Type">
     *      <xs:attribute name="element" use="required" type="basicReferenceElement-Type" fixed="keyGrouper"/>
     *      <xs:attribute name="ref" use="required" type="referenceID-Type" />
     *      </xs:complexType>
     */

    [XmlAttribute("element")]
    public string Element { get => "keyGrouper"; set { } }

    /// <summary>
    /// Reference ID of the key group. The element attribute stays fixed at keyGrouper on both read
    /// and write.
    /// </summary>
    [XmlAttribute("ref")]
    public string Ref { get; set; }
}
