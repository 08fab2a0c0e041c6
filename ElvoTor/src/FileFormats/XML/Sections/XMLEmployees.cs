/*
 * A plain list of employee records, serialized as repeated employee elements.
 */
using System.Collections.Generic;

namespace ElvoTor.FileFormats.XML.Sections
{
	public class XMLEmployees : List<XMLEmployee>
	{
		public XMLEmployees()
		{
		}
	}
}
