/*
 * Adds version 1.18 fields: four flags followed by one byte, read in sequence after the 1.17
 * KeyHardTry byte.
 */
using ElvoTor.Utils.IO;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.CKeys
{
    [SGUFISectionDataClass(SGUFISectionType.ElectronicProducts, 1, 18)]
    public class SGUFISectionElectronicProducts_1_18 : SGUFISectionElectronicProducts_1_17
    {

        public bool CheckPCBValidDate { get; set; }
        public bool CheckMATBit { get; set; }
        public bool ASIC2SeqLock { get; set; }
        public bool ASIC2SeqLockDiffGroup { get; set; }
        public byte ASIC2DelayLock { get; set; }

		public override void Read(ICustomStreamReader reader, SGUFIVersion version)
		{
			base.Read(reader, version);
			// If the gate fails, the four flags stay false and ASIC2DelayLock stays 0.
			if (!CanReadMoreFields(new SGUFIVersion(1, 18))) return;
			
			CheckPCBValidDate = reader.ReadBoolean();			
			CheckMATBit = reader.ReadBoolean();			
			ASIC2SeqLock = reader.ReadBoolean();			
			ASIC2SeqLockDiffGroup = reader.ReadBoolean();			
			// The only non-boolean field of this version, read last.
			ASIC2DelayLock = reader.ReadByte();
		}
	}
}
