/*
 * Adds the two version 1.14 indication delays, each read as a short after all 1.13 fields.
 */
using ElvoTor.Utils.IO;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.CKeys
{
    [SGUFISectionDataClass(SGUFISectionType.ElectronicProducts, 1, 14)]
    public class SGUFISectionElectronicProducts_1_14 : SGUFISectionElectronicProducts_1_13
    {

        public short GoodIndicationDelay { get; set; }
        public short BadIndicationDelay { get; set; }

		public override void Read(ICustomStreamReader reader, SGUFIVersion version)
		{
			base.Read(reader, version);
			// Below 1.14 both delays remain 0; base.Read has already advanced the stream past the
			// earlier versions.
			if (!CanReadMoreFields(new SGUFIVersion(1, 14))) return;
			
			GoodIndicationDelay = reader.ReadShort();			
			BadIndicationDelay = reader.ReadShort();
		}
	}
}
