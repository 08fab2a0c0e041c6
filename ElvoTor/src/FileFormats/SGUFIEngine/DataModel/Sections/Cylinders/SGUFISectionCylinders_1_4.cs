/*
 * Adds the GroupSIDWrong flag to the 1.3 Cylinders model. Read reads it as one boolean after all
 * inherited fields, and only when CanReadMoreFields accepts version 1.4; otherwise the flag keeps
 * its default of false.
 */
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Cylinders {
	/// <summary>
	/// A class that implements Cylinders section, version 1.04
	/// </summary>
	[SGUFISectionDataClass(SGUFISectionType.Cylinders, 1, 4)]
	public class SGUFISectionCylinders_1_4 : SGUFISectionCylinders_1_3 {
		bool groupSIDWrong;

		public SGUFISectionCylinders_1_4 () { }

		public bool GroupSIDWrong { get => groupSIDWrong; set => groupSIDWrong = value; }

		public override void Read(ICustomStreamReader reader, SGUFIVersion version) {
			base.Read(reader, version);

			if (!CanReadMoreFields(new SGUFIVersion(1, 4))) {
				return;
			}

			GroupSIDWrong = reader.ReadBoolean();
		}
	}
}
