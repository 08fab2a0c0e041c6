/*
 * Adds the single version 1.16 flag HandleAlternativePDFCodes, read after all 1.15 fields.
 */
using ElvoTor.Utils.IO;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.CKeys
{
    [SGUFISectionDataClass(SGUFISectionType.ElectronicProducts, 1, 16)]
    public class SGUFISectionElectronicProducts_1_16 : SGUFISectionElectronicProducts_1_15
    {

        public bool HandleAlternativePDFCodes { get; set; }

		public override void Read(ICustomStreamReader reader, SGUFIVersion version)
		{
			base.Read(reader, version);
			// Without a passing 1.16 gate the flag keeps its default of false.
			if (!CanReadMoreFields(new SGUFIVersion(1, 16))) return;
			
			HandleAlternativePDFCodes = reader.ReadBoolean();
		}
	}
}
