/*
 * Holds three offline update limits for XML; with no Specified properties all three are always
 * written, as 0 unless set.
 */
using System.Xml.Serialization;

namespace ElvoTor.FileFormats.XML.Sections
{
    [XmlType(TypeName = "mobilePdOfflineOptions")]
    public class XMLMobilePDOfflineOptions
    {
        public XMLMobilePDOfflineOptions()
        {
           
        }
        [XmlElement("offlineUpdateCount")]
        public int OfflineUpdateCount { get; set; }

        [XmlElement("offlineUpdateTimeLimit")]
        public int OfflineUpdateTimeLimit { get; set; }

        [XmlElement("offlineUpdateRevalidationTime")]
        public int OfflineUpdateRevalidationTime { get; set; }
    }
}
