/*
 * XmlSerializer never writes alwaysValid here, since AlwaysValidSpecified always returns false.
 */
using System.Xml.Serialization;
namespace ElvoTor.FileFormats.XML.Sections;
public class XMLAlwaysValid
{
    [XmlElement(ElementName = "alwaysValid")]
    public bool AlwaysValid { get; set; } = false;
    public bool AlwaysValidSpecified { get => false; }
}
