/*
 * Holds four integer offline options serialized as child elements of wallPdOfflineOptions. None
 * has a Specified partner, so all four are always written, as 0 when never set.
 */
using System.Xml.Serialization;

namespace ElvoTor.FileFormats.XML.Sections
{
	[XmlType(TypeName = "wallPdOfflineOptions")]
	public class XMLWallPDOfflineOptions
	{
		#region Construct
		public XMLWallPDOfflineOptions()
		{
		}
		#endregion

		#region Property
		[XmlElement("offlineUpdateCount")] public int OfflineUpdateCount { get; set; }
		[XmlElement("offlineUpdateTimeLimit")] public int OfflineUpdateTimeLimit { get; set; }
		[XmlElement("offlineUpdateRevalidationTime")] public int OfflineUpdateRevalidationTime { get; set; }
		[XmlElement("keyRevocationListExpirationTime")] public int keyRevocationListExpirationTime { get; set; }
		#endregion
	}
}
