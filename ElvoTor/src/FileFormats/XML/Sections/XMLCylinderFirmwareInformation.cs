/*
 * Maps the cylinderFirmware element, holding one version child, which the constructor creates so
 * it starts non-null.
 */
using System;
using System.Xml.Serialization;
namespace ElvoTor.FileFormats.XML.Sections;
[XmlType("cylinderFirmware")]
public class XMLCylinderFirmwareInformation
{
    public XMLCylinderFirmwareInformation()
    {
        Version = new XMLFirmwareVersion();
    }
    [XmlElement("version")]
    public XMLFirmwareVersion Version { get; set; }
}
