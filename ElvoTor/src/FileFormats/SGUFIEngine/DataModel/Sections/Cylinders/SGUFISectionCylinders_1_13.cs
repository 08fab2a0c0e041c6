/*
 * Adds two integers, CylGroupPID and CylGroupPos, to the 1.12 Cylinders model, read after the
 * whole inherited chain.
 */
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Cylinders {
	/// <summary>
	/// A class that implements Cylinders section, version 1.13
	/// </summary>
	[SGUFISectionDataClass(SGUFISectionType.Cylinders, 1, 13)]
	public class SGUFISectionCylinders_1_13 : SGUFISectionCylinders_1_12 {
		int cylGroupPID;
		int cylGroupPos;

		public SGUFISectionCylinders_1_13 () { }

		public int CylGroupPID { get => cylGroupPID; set => cylGroupPID = value; }
		public int CylGroupPos { get => cylGroupPos; set => cylGroupPos = value; }

		public override void Read(ICustomStreamReader reader, SGUFIVersion version) {
			base.Read(reader, version);

			if (!CanReadMoreFields(new SGUFIVersion(1, 13))) {
				return;
			}

			// The PID comes before the position in the stream. When CanReadMoreFields rejects
			// 1.13, both integers keep the value 0.
			CylGroupPID = reader.ReadInteger();
			CylGroupPos = reader.ReadInteger();
		}
	}
}
