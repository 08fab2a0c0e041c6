/*
 * Adds three version 1.20 flags, read in order after the 1.19 BLEKey flag.
 */
using ElvoTor.Utils.IO;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.CKeys
{
    [SGUFISectionDataClass(SGUFISectionType.ElectronicProducts, 1, 20)]
    public class SGUFISectionElectronicProducts_1_20 : SGUFISectionElectronicProducts_1_19
    {

        public bool BoardNumberChecked { get; set; }
        public bool ASIC2SeqLockShortTimeUsed { get; set; }
        public bool ASIC2KeyWillDoTimeResetAtEveryPOR { get; set; }

		public override void Read(ICustomStreamReader reader, SGUFIVersion version)
		{
			// base.Read walks the whole chain from the oldest class up, so these three reads start
			// at the end of the 1.19 data.
			base.Read(reader, version);
			// Below 1.20 all three flags stay false.
			if (!CanReadMoreFields(new SGUFIVersion(1, 20))) return;
			
			BoardNumberChecked = reader.ReadBoolean();			
			ASIC2SeqLockShortTimeUsed = reader.ReadBoolean();			
			ASIC2KeyWillDoTimeResetAtEveryPOR = reader.ReadBoolean();
		}
	}
}
