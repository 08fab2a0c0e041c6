/*
 * Adds the four ElectronicProducts fields of format version 1.10, read straight after the fields
 * consumed by the 1.9 class chain.
 */
using ElvoTor.Utils.IO;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.CKeys
{
    [SGUFISectionDataClass(SGUFISectionType.ElectronicProducts, 1, 10)]
    public class SGUFISectionElectronicProducts_1_10 : SGUFISectionElectronicProducts_1_9
    {

        public bool RemotePD { get; set; }
        public short RemotePDOptions { get; set; }
        public bool HasOverlays { get; set; }
        public bool SupportRemotePD { get; set; }

		public override void Read(ICustomStreamReader reader, SGUFIVersion version)
		{
			base.Read(reader, version);
			// When CanReadMoreFields refuses 1.10, reading stops here and the properties below
			// keep their defaults, false and 0.
			if (!CanReadMoreFields(new SGUFIVersion(1, 10))) return;
			
			RemotePD = reader.ReadBoolean();			
			RemotePDOptions = reader.ReadShort();			
			HasOverlays = reader.ReadBoolean();			
			SupportRemotePD = reader.ReadBoolean();
		}
	}
}
