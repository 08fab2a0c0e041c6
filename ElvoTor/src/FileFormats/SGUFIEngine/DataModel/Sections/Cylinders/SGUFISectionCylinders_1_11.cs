/*
 * Extends the version 1.10 Cylinders section model with the fields added in 1.11. These are two
 * sets of sequence-lock data, A and B, each with a lock flag, a wished flag, a short timeout and
 * an elements string. Read first lets the 1.10 chain consume all older fields in stream order. It
 * then reads the eight new values, unless CanReadMoreFields rejects version 1.11.
 */
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Cylinders {
	/// <summary>
	/// A class that implements Cylinders section, version 1.11
	/// </summary>
	[SGUFISectionDataClass(SGUFISectionType.Cylinders, 1, 11)]
	public class SGUFISectionCylinders_1_11 : SGUFISectionCylinders_1_10 {
		bool seqLockA;
		bool seqLockB;
		bool seqLockWishedA;
		bool seqLockWishedB;
		short seqLockTimeOutA;
		string seqLockElementsA;
		short seqLockTimeOutB;
		string seqLockElementsB;

		public SGUFISectionCylinders_1_11 () { }

		public bool SeqLockA { get => seqLockA; set => seqLockA = value; }
		public bool SeqLockB { get => seqLockB; set => seqLockB = value; }
		public bool SeqLockWishedA { get => seqLockWishedA; set => seqLockWishedA = value; }
		public bool SeqLockWishedB { get => seqLockWishedB; set => seqLockWishedB = value; }
		public short SeqLockTimeOutA { get => seqLockTimeOutA; set => seqLockTimeOutA = value; }
		public string SeqLockElementsA { get => seqLockElementsA; set => seqLockElementsA = value; }
		public short SeqLockTimeOutB { get => seqLockTimeOutB; set => seqLockTimeOutB = value; }
		public string SeqLockElementsB { get => seqLockElementsB; set => seqLockElementsB = value; }

		public override void Read(ICustomStreamReader reader, SGUFIVersion version) {
			base.Read(reader, version);

			// When CanReadMoreFields returns false for 1.11, the method returns here, and the
			// eight new fields keep their defaults: false, 0 and null.
			if (!CanReadMoreFields(new SGUFIVersion(1, 11))) {
				return;
			}

			// The read order must match the stream layout: four booleans, then the timeout and
			// elements string for A, then the same pair for B. Swapping any two reads shifts every
			// value after them.
			SeqLockA = reader.ReadBoolean();
			SeqLockB = reader.ReadBoolean();
			SeqLockWishedA = reader.ReadBoolean();
			SeqLockWishedB = reader.ReadBoolean();
			SeqLockTimeOutA = reader.ReadShort();
			SeqLockElementsA = reader.ReadString();
			SeqLockTimeOutB = reader.ReadShort();
			SeqLockElementsB = reader.ReadString();
		}
	}
}
