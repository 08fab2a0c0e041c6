/*
 * A plain list of key cutting entries, serialized as repeated keyCutting elements.
 */
using System.Collections.Generic;

namespace ElvoTor.FileFormats.XML.Sections
{
	public class XMLKeyCuttings : List<XMLKeyCutting>
	{
		public XMLKeyCuttings()
		{
		}
	}
}
