/*
 * Serializes unauthorised electronic key entries, each with a ref attribute and an element
 * attribute whose value comes from a fixed call.
 */
namespace ElvoTor.FileFormats.XML.Sections
{
    [System.Xml.Serialization.XmlType(TypeName = "unauthorisedElectronicKey")]
    public class XMLUnauthorisedElectronicKey
    {
        private string _ref;

        [System.Xml.Serialization.XmlAttribute("element")]
        public string Element { get => A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1301794); set { } }

        [System.Xml.Serialization.XmlAttribute("ref")]
        public string Ref { get => _ref; set => _ref = value; }
    }

    public class XMLUnauthorisedElectronicKeys : System.Collections.Generic.List<XMLUnauthorisedElectronicKey>
    {
    }
}
