using System;
using System.Xml.Serialization;
namespace ElvoTor.FileFormats.XML.Sections;
[XmlType(TypeName = "cutting")]
public class XMLAuthorisedKeyCutting
{
    /* <xs:complexType name="authorisedKeyCutting-Type">
     *      <xs:attribute name="element" use="required" type="basicReferenceElement-Type" fixed="cutting"/> 
            <xs:attribute name="ref" use="required" type="referenceID-Type"/>
     * </xs:complexType>
     */

    [XmlAttribute("element")]
    public string Element { get=> "cutting"; set { } }

    /// <summary>
    /// Reference ID of the cutting. On read, the element attribute is ignored and always reported
    /// as cutting.
    /// </summary>
    [XmlAttribute("ref")]
    public string Ref { get; set; }
}
