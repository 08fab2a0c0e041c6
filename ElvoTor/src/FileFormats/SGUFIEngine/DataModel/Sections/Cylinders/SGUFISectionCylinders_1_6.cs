/*
 * Adds one integer, CylPosAux, to the 1.5 Cylinders model. Read lets the base chain consume all
 * older fields, then reads the integer only when CanReadMoreFields accepts version 1.6, and leaves
 * it at 0 otherwise.
 */
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Cylinders {
	/// <summary>
	/// A class that implements Cylinders section, version 1.06
	/// </summary>
	[SGUFISectionDataClass(SGUFISectionType.Cylinders, 1, 6)]
	public class SGUFISectionCylinders_1_6 : SGUFISectionCylinders_1_5 {
		int cylPosAux;

		public SGUFISectionCylinders_1_6 () { }

		public int CylPosAux { get => cylPosAux; set => cylPosAux = value; }

		public override void Read(ICustomStreamReader reader, SGUFIVersion version) {
			base.Read(reader, version);

			if (!CanReadMoreFields(new SGUFIVersion(1, 6))) {
				return;
			}

			CylPosAux = reader.ReadInteger();
		}
	}
}
