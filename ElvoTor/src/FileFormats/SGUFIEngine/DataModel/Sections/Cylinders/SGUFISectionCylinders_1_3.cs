/*
 * Adds a profile text and two firmware-board blocks, A and B, to the 1.2 Cylinders model. Each
 * block holds a downloaded status and two codes as bytes, a flavor code as a short, and major
 * version, minor version and stamp as integers. Read consumes the older fields through the base
 * chain first. Then, unless CanReadMoreFields rejects version 1.3, it reads the profile string,
 * followed by block A and then block B in the same field order.
 */
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Cylinders {
	/// <summary>
	/// A class that implements Cylinders section, version 1.03
	/// </summary>
	[SGUFISectionDataClass(SGUFISectionType.Cylinders, 1, 3)]
	public class SGUFISectionCylinders_1_3 : SGUFISectionCylinders_1_2 {
		string profileText;

		/// <summary>
		/// These are the block A fields. Block B below mirrors them field for field, and both
		/// blocks must stay in step with the order used in Read.
		/// </summary>
		byte firmwareDownloadedStatusA;
		byte fwBoardFCodeA;
		byte fwBoardAACodeA;
		short fwBoardFlavorCodeA;
		int fwBoardMajorVersionA;
		int fwBoardMinorVersionA;
		int fwBoardStampA;

		byte firmwareDownloadedStatusB;
		byte fwBoardFCodeB;
		byte fwBoardAACodeB;
		short fwBoardFlavorCodeB;
		int fwBoardMajorVersionB;
		int fwBoardMinorVersionB;
		int fwBoardStampB;

		public SGUFISectionCylinders_1_3 () { }

		public string ProfileText { get => profileText; set => profileText = value; }
		public byte FirmwareDownloadedStatusA { get => firmwareDownloadedStatusA; set => firmwareDownloadedStatusA = value; }
		public byte FwBoardFCodeA { get => fwBoardFCodeA; set => fwBoardFCodeA = value; }
		public byte FwBoardAACodeA { get => fwBoardAACodeA; set => fwBoardAACodeA = value; }
		public short FwBoardFlavorCodeA { get => fwBoardFlavorCodeA; set => fwBoardFlavorCodeA = value; }
		public int FwBoardMajorVersionA { get => fwBoardMajorVersionA; set => fwBoardMajorVersionA = value; }
		public int FwBoardMinorVersionA { get => fwBoardMinorVersionA; set => fwBoardMinorVersionA = value; }
		public int FwBoardStampA { get => fwBoardStampA; set => fwBoardStampA = value; }
		public byte FirmwareDownloadedStatusB { get => firmwareDownloadedStatusB; set => firmwareDownloadedStatusB = value; }
		public byte FwBoardFCodeB { get => fwBoardFCodeB; set => fwBoardFCodeB = value; }
		public byte FwBoardAACodeB { get => fwBoardAACodeB; set => fwBoardAACodeB = value; }
		public short FwBoardFlavorCodeB { get => fwBoardFlavorCodeB; set => fwBoardFlavorCodeB = value; }
		public int FwBoardMajorVersionB { get => fwBoardMajorVersionB; set => fwBoardMajorVersionB = value; }
		public int FwBoardMinorVersionB { get => fwBoardMinorVersionB; set => fwBoardMinorVersionB = value; }
		public int FwBoardStampB { get => fwBoardStampB; set => fwBoardStampB = value; }

		public override void Read(ICustomStreamReader reader, SGUFIVersion version) {
			base.Read(reader, version);

			// An early return leaves ProfileText null and every numeric firmware field 0.
			if (!CanReadMoreFields(new SGUFIVersion(1, 3))) {
				return;
			}

			ProfileText = reader.ReadString();
			FirmwareDownloadedStatusA = reader.ReadByte();
			FwBoardFCodeA = reader.ReadByte();
			FwBoardAACodeA = reader.ReadByte();
			FwBoardFlavorCodeA = reader.ReadShort();
			FwBoardMajorVersionA = reader.ReadInteger();
			FwBoardMinorVersionA = reader.ReadInteger();
			FwBoardStampA = reader.ReadInteger();

			// Block B starts right after A's stamp and repeats A's layout: three bytes, one short,
			// then three integers.
			FirmwareDownloadedStatusB = reader.ReadByte();
			FwBoardFCodeB = reader.ReadByte();
			FwBoardAACodeB = reader.ReadByte();
			FwBoardFlavorCodeB = reader.ReadShort();
			FwBoardMajorVersionB = reader.ReadInteger();
			FwBoardMinorVersionB = reader.ReadInteger();
			FwBoardStampB = reader.ReadInteger();
		}
	}
}
