/*
 * Extends the 1.0 system-persons section with four employee-number strings, for the customer,
 * dealer, responsible and contact roles, read right after the inherited fields. The attribute
 * marks this class for section type SystemPersons at version 1.1. Read calls base.Read first, so
 * the stream position is past the 1.0 data before these strings are read.
 */
using ElvoTor.Utils.IO;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.FileFormats.SGUFIEngine;
using ElvoTor.FileFormats.SGUFIEngine.Types;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.SystemPersons
{
	[SGUFISectionDataClass(SGUFISectionType.SystemPersons, 1, 1)]
	public class SGUFISectionSystemPersons_1_1 : SGUFISectionSystemPersons_1_0
	{
		private string customerEmployeeNumber;
		private string dealerEmployeeNumber;
		private string responsibleEmployeeNumber;
		private string contactEmployeeNumber;
		public string CustomerEmployeeNumber
		{
			get
			{
				return customerEmployeeNumber;
			}
			set
			{
				customerEmployeeNumber = value;
			}
		}
		public string DealerEmployeeNumber
		{
			get
			{
				return dealerEmployeeNumber;
			}
			set
			{
				dealerEmployeeNumber = value;
			}
		}
		public string ResponsibleEmployeeNumber
		{
			get
			{
				return responsibleEmployeeNumber;
			}
			set
			{
				responsibleEmployeeNumber = value;
			}
		}
		public string ContactEmployeeNumber
		{
			get
			{
				return contactEmployeeNumber;
			}
			set
			{
				contactEmployeeNumber = value;
			}
		}
		public override void Read(ICustomStreamReader reader, SGUFIVersion version)
		{
			base.Read(reader, version);
			// This is guarded against version 1.1. When CanReadMoreFields returns false, the four
			// strings are not read and stay null, their default.
			if (!CanReadMoreFields(new SGUFIVersion(1, 1)))
			{
				return;
			}
			// The order is fixed by the stream layout. Swapping any two reads would assign each
			// string to the wrong role.
			CustomerEmployeeNumber = reader.ReadString();
			DealerEmployeeNumber = reader.ReadString();
			ResponsibleEmployeeNumber = reader.ReadString();
			ContactEmployeeNumber = reader.ReadString();
		}
	}
}
