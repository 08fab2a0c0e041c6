/*
 * Adds the ExtendedMemoryWished flag to the 1.1 Cylinders model. Read lets the base class read its
 * fields, then reads one boolean only when CanReadMoreFields accepts version 1.2; otherwise the
 * flag stays false.
 */
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Cylinders {
	/// <summary>
	/// A class that implements Cylinders section, version 1.02
	/// </summary>
	[SGUFISectionDataClass(SGUFISectionType.Cylinders, 1, 2)]
	public class SGUFISectionCylinders_1_2 : SGUFISectionCylinders_1_1 {
		bool extendedMemoryWished;

		public SGUFISectionCylinders_1_2 () { }

		public bool ExtendedMemoryWished { get => extendedMemoryWished; set => extendedMemoryWished = value; }

		public override void Read(ICustomStreamReader reader, SGUFIVersion version) {
			base.Read(reader, version);

			if (!CanReadMoreFields(new SGUFIVersion(1, 2))) {
				return;
			}

			ExtendedMemoryWished = reader.ReadBoolean();
		}
	}
}
