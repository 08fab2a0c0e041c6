/*
 * Adds the version 1.19 flag BLEKey, the single value read after all 1.18 fields.
 */
using ElvoTor.Utils.IO;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.CKeys
{
    [SGUFISectionDataClass(SGUFISectionType.ElectronicProducts, 1, 19)]
    public class SGUFISectionElectronicProducts_1_19 : SGUFISectionElectronicProducts_1_18
    {

        public bool BLEKey { get; set; }

		public override void Read(ICustomStreamReader reader, SGUFIVersion version)
		{
			base.Read(reader, version);
			// Below 1.19, BLEKey keeps false and the reader is left where the 1.18 fields ended.
			if (!CanReadMoreFields(new SGUFIVersion(1, 19))) return;
			
			BLEKey = reader.ReadBoolean();
		}
	}
}
