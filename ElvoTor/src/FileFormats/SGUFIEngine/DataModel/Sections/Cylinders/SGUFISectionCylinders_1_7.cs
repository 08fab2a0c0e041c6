/*
 * Adds one integer, PIDParent, to the 1.6 Cylinders model. It is read after every inherited field,
 * and only if CanReadMoreFields accepts version 1.7; otherwise it keeps the value 0.
 */
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Cylinders {
	/// <summary>
	/// A class that implements Cylinders section, version 1.07
	/// </summary>
	[SGUFISectionDataClass(SGUFISectionType.Cylinders, 1, 7)]
	public class SGUFISectionCylinders_1_7 : SGUFISectionCylinders_1_6 {
		int pidParent;

		public SGUFISectionCylinders_1_7 () { }

		public int PIDParent { get => pidParent; set => pidParent = value; }

		public override void Read(ICustomStreamReader reader, SGUFIVersion version) {
			base.Read(reader, version);

			if (!CanReadMoreFields(new SGUFIVersion(1, 7))) {
				return;
			}

			PIDParent = reader.ReadInteger();
		}
	}
}
