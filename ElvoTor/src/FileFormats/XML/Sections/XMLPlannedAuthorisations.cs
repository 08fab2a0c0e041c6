/*
 * Holds planned authorisations as two lists, written as authorisationsInCylinders and
 * authorisationsInKeys. Each list is serialized only when it has entries, and HasElements reports
 * whether either does, so callers can skip an empty section.
 */
namespace ElvoTor.FileFormats.XML.Sections;
public class XMLPlannedAuthorisations
{
    public XMLPlannedAuthorisations()
    {
        CylinderAccesses = new XMLCylinderAccesses();
        KeyAccesses = new XMLKeyAccesses();
    }
    [System.Xml.Serialization.XmlArray(ElementName="authorisationsInCylinders")]
    public XMLCylinderAccesses CylinderAccesses { get; set; }
    [System.Xml.Serialization.XmlArray(ElementName = "authorisationsInKeys")]
    public XMLKeyAccesses KeyAccesses { get; set; }
    public bool KeyAccessesSpecified { get => KeyAccesses.Count > 0; }
    public bool CylinderAccessesSpecified { get => CylinderAccesses.Count > 0; }
    public bool HasElements() => KeyAccessesSpecified || CylinderAccessesSpecified;
}
