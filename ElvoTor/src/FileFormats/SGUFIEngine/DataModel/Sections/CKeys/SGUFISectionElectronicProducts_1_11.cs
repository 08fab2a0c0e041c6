/*
 * Adds the two ElectronicProducts flags introduced in format version 1.11 on top of the 1.10
 * fields.
 */
using ElvoTor.Utils.IO;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.CKeys
{
    [SGUFISectionDataClass(SGUFISectionType.ElectronicProducts, 1, 11)]
    public class SGUFISectionElectronicProducts_1_11 : SGUFISectionElectronicProducts_1_10
    {

        public bool HandleLogicalGroups { get; set; }
        public bool HandleExpirationRights { get; set; }

		public override void Read(ICustomStreamReader reader, SGUFIVersion version)
		{
			base.Read(reader, version);
			// base.Read must run first so the stream is past every earlier field; below 1.11 both
			// flags stay false.
			if (!CanReadMoreFields(new SGUFIVersion(1, 11))) return;
			
			HandleLogicalGroups = reader.ReadBoolean();			
			HandleExpirationRights = reader.ReadBoolean();
		}
	}
}
