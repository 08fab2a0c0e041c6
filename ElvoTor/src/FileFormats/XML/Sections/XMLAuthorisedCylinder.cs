/*
 * Maps an authorisedElectronicPlug reference: element is fixed to electronicPlug and its setter
 * discards parsed values, while ref and side pass through as given.
 */
using System;
using System.Xml.Serialization;
namespace ElvoTor.FileFormats.XML.Sections;
[XmlType(TypeName = "authorisedElectronicPlug")]
public class XMLAuthorisedCylinder
{
    //extern xml:authorisedElectronicPlug-Type xml:element="electronicPlug"
    [XmlAttribute("element")]
    public string Element { get => "electronicPlug"; set { } }

    [XmlAttribute("ref")]
    public string Ref { get; set; }

    [XmlAttribute("side")]
    public string Side { get; set; }
}
