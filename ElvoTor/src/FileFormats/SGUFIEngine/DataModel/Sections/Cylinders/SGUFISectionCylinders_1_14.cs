/*
 * Adds the ASIC2 flag to the 1.13 Cylinders model. Read reads it as a single boolean after all
 * older fields, and only when CanReadMoreFields accepts version 1.14; otherwise ASIC2 stays false.
 */
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Cylinders {
	/// <summary>
	/// A class that implements Cylinders section, version 1.14
	/// </summary>
	[SGUFISectionDataClass(SGUFISectionType.Cylinders, 1, 14)]
	public class SGUFISectionCylinders_1_14 : SGUFISectionCylinders_1_13 {
		bool asic2;

		public SGUFISectionCylinders_1_14 () { }

		public bool ASIC2 { get => asic2; set => asic2 = value; }

		public override void Read(ICustomStreamReader reader, SGUFIVersion version) {
			base.Read(reader, version);

			if (!CanReadMoreFields(new SGUFIVersion(1, 14))) {
				return;
			}

			ASIC2 = reader.ReadBoolean();
		}
	}
}
