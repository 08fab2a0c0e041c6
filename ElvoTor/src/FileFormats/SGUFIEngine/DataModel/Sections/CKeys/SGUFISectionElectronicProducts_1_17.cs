/*
 * Adds one byte, KeyHardTry, for version 1.17, read right after the 1.16 flag.
 */
using ElvoTor.Utils.IO;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.CKeys
{
    [SGUFISectionDataClass(SGUFISectionType.ElectronicProducts, 1, 17)]
    public class SGUFISectionElectronicProducts_1_17 : SGUFISectionElectronicProducts_1_16
    {

        public byte KeyHardTry { get; set; }

		public override void Read(ICustomStreamReader reader, SGUFIVersion version)
		{
			base.Read(reader, version);
			// Below 1.17 KeyHardTry stays 0 and nothing more is consumed from the reader.
			if (!CanReadMoreFields(new SGUFIVersion(1, 17))) return;
			
			KeyHardTry = reader.ReadByte();
		}
	}
}
