using System;
using System.Xml.Serialization;
namespace ElvoTor.FileFormats.XML.Sections;
[XmlType(TypeName = "authorisedElectronicKey")]
public class XMLAuthorisedElectronicKey
{
    /* <xs:complexType name="authorisedElectronicKey-Type">
     *      <xs:attribute name="element" use="required" type="basicReferenceElement-Type" fixed="electronicKey" />          
     *      <xs:attribute name="ref" use="required" type="referenceID-Type"/>
     *      </xs:complexType>
     *  */

    [XmlAttribute("element")]
    public string Element { get => "electronicKey"; set { } }
    /// <summary>
    /// Refers to the key through the file's reference ID. The element attribute stays fixed at
    /// electronicKey whatever the file contains.
    /// </summary>
    [XmlAttribute("ref")]
    public string Ref { get; set; }
}
