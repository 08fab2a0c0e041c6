/*
 * Maps tag elements whose text content is the tag string, with XMLTags as the list form.
 */
namespace ElvoTor.FileFormats.XML.Sections
{
    [System.Xml.Serialization.XmlType(TypeName = "tag")]
    public class XMLTag
    {
        private string _tag;

        [System.Xml.Serialization.XmlText]
        public string Tag
        {
            get => _tag;
            set => _tag = value;
        }
    }

    public class XMLTags : System.Collections.Generic.List<XMLTag>
    {
    }
}
