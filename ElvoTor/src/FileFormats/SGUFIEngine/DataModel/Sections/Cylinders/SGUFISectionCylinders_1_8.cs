/*
 * Adds one integer, QtyCylsExpanded, to the 1.7 Cylinders model. Read reads it last, after the
 * base chain, provided CanReadMoreFields accepts version 1.8; if not, the count stays 0.
 */
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Cylinders {
	/// <summary>
	/// A class that implements Cylinders section, version 1.08
	/// </summary>
	[SGUFISectionDataClass(SGUFISectionType.Cylinders, 1, 8)]
	public class SGUFISectionCylinders_1_8 : SGUFISectionCylinders_1_7 {
		int qtyCylsExpanded;

		public SGUFISectionCylinders_1_8 () { }

		public int QtyCylsExpanded { get => qtyCylsExpanded; set => qtyCylsExpanded = value; }

		public override void Read(ICustomStreamReader reader, SGUFIVersion version) {
			base.Read(reader, version);

			if (!CanReadMoreFields(new SGUFIVersion(1, 8))) {
				return;
			}

			QtyCylsExpanded = reader.ReadInteger();
		}
	}
}
