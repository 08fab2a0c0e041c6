/*
 * Adds one string, DestOrder, to the 1.11 Cylinders model. Read lets the base chain consume every
 * older field first, and then reads the string only when CanReadMoreFields accepts version 1.12;
 * otherwise DestOrder stays null.
 */
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Cylinders {
	/// <summary>
	/// A class that implements Cylinders section, version 1.12
	/// </summary>
	[SGUFISectionDataClass(SGUFISectionType.Cylinders, 1, 12)]
	public class SGUFISectionCylinders_1_12 : SGUFISectionCylinders_1_11 {
		string destOrder;
		
		public SGUFISectionCylinders_1_12 () { }

		public string DestOrder { get => destOrder; set => destOrder = value; }

		public override void Read(ICustomStreamReader reader, SGUFIVersion version) {
			base.Read(reader, version);

			if (!CanReadMoreFields(new SGUFIVersion(1, 12))) {
				return;
			}

			DestOrder = reader.ReadString();
		}
	}
}
