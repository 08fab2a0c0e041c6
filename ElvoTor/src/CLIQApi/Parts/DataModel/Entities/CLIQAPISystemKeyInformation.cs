/*
 * Describes one system key without any byte-valued material: its system and key identifiers,
 * FCode, group, UID and status. CLIQAPISystemKeyInformationExtended derives from it to add a
 * version and the ProtectedBytes fields.
 */
using ElvoTor.CLIQApi.Types;
using ElvoTor.Utils.Security;

namespace ElvoTor.CLIQApi.Parts.DataModel.Entities
{
	public class CLIQAPISystemKeyInformation
	{
		#region Message Varaibles

		private int mIDSystem;
		private int mIDSystemKey;
		private CLIQAPIFCode mFCode;
		private int mGroup;
		private int mUID;
		private CLIQAPISystemKeyStatus mStatus;

		#endregion

		#region Constructors

		/// <summary>
		/// Numeric fields start at zero and both enums at None, so a zero or None read later cannot
		/// be told apart from the same value assigned on purpose.
		/// </summary>
		public CLIQAPISystemKeyInformation()
		{
			IDSystem = 0;
			IDSystemKey = 0;
			FCode = CLIQAPIFCode.None;
			Group = 0;
			UID = 0;
			Status = CLIQAPISystemKeyStatus.None;
		}
		#endregion

		#region Getter / Setter
		public int IDSystem
		{
			get { return mIDSystem; }
			set { mIDSystem = value; }
		}
		public int IDSystemKey
		{
			get { return mIDSystemKey; }
			set { mIDSystemKey = value; }
		}
		public CLIQAPIFCode FCode
		{
			get { return mFCode; }
			set { mFCode = value; }
		}
		public int Group
		{
			get { return mGroup; }
			set { mGroup = value; }
		}
		public int UID
		{
			get { return mUID; }
			set { mUID = value; }
		}
		public CLIQAPISystemKeyStatus Status
		{
			get { return mStatus; }
			set { mStatus = value; }
		}
		#endregion
	}
}
