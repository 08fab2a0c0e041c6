/*
 * Adds the version 1.9 ServiceKey flag on top of the 1.8 ElectronicProducts fields; the 1.10 class
 * builds on it.
 */
using ElvoTor.Utils.IO;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.CKeys
{
    [SGUFISectionDataClass(SGUFISectionType.ElectronicProducts, 1, 9)]
    public class SGUFISectionElectronicProducts_1_9 : SGUFISectionElectronicProducts_1_8
    {

        public bool ServiceKey { get; set; }

		public override void Read(ICustomStreamReader reader, SGUFIVersion version)
		{
			base.Read(reader, version);
			// Below 1.9 ServiceKey stays false.
			if (!CanReadMoreFields(new SGUFIVersion(1, 9))) return;
			
			ServiceKey = reader.ReadBoolean();
		}
	}
}
