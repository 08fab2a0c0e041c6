/*
 * Serializes one key cutting entry, with id and updatedInVersion as attributes and name and
 * marking as child elements. Name is always written and starts empty, while an empty marking and a
 * version of 0 or below are omitted.
 */
using System;
using System.Xml.Serialization;

namespace ElvoTor.FileFormats.XML.Sections
{
	[XmlType(TypeName = "keyCutting")]
	public class XMLKeyCutting
	{
		#region Construct
		public XMLKeyCutting()
		{
			ID = "";
			Name = "";
		}
		#endregion

		#region Property
		[XmlAttribute("id")] public string ID { get; set; }
		[XmlAttribute("updatedInVersion")] public long UpdatedInVersion { get; set; }
		[XmlElement("name")] public string Name { get; set; }
		[XmlElement("marking")] public string Marking { get; set; }
		#endregion

		public bool MarkingSpecified
		{
			get { return (!String.IsNullOrEmpty(Marking)); }
		}

		public bool UpdatedInVersionSpecified
		{
			get { return (UpdatedInVersion > 0); }
		}
	}
}
