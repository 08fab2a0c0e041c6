/*
 * Adds one string, SecondName, to the 1.8 Cylinders model. Read fetches it after all older fields,
 * but only when CanReadMoreFields accepts version 1.9; otherwise SecondName remains null.
 */
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Cylinders {
	/// <summary>
	/// A class that implements Cylinders section, version 1.09
	/// </summary>
	[SGUFISectionDataClass(SGUFISectionType.Cylinders, 1, 9)]
	public class SGUFISectionCylinders_1_9 : SGUFISectionCylinders_1_8 {
		string secondName;

		public SGUFISectionCylinders_1_9 () { }

		public string SecondName { get => secondName; set => secondName = value; }

		public override void Read(ICustomStreamReader reader, SGUFIVersion version) {
			base.Read(reader, version);

			if (!CanReadMoreFields(new SGUFIVersion(1, 9))) {
				return;
			}

			SecondName = reader.ReadString();
		}
	}
}
