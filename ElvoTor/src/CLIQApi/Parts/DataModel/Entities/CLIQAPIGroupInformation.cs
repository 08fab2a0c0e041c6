/*
 * Carries one group record for a system: its identifier, an FCode, a group number and two byte
 * values held as ProtectedBytes, all freely settable with no checks on what is assigned.
 */
using ElvoTor.Utils.Security;

namespace ElvoTor.CLIQApi.Parts.DataModel.Entities
{
    public class CLIQAPIGroupInformation
    {
		#region Message Varaibles

		private int mIDSystem;
		private Types.CLIQAPIFCode mFCode;
		private int mGroup;
		private ProtectedBytes mSID;
		private ProtectedBytes mKGR;

		#endregion

		#region Constructors

		/// <summary>
		/// Defaults are zero, FCode.None and null for both byte values, so an unset SID or KGR
		/// reads as null rather than as an empty value.
		/// </summary>
		public CLIQAPIGroupInformation()
		{
			IDSystem = 0;
			FCode = Types.CLIQAPIFCode.None;
			Group = 0;
			SID = null;
			KGR = null;
		}
		#endregion

		#region Getter / Setter
		public int IDSystem
		{
			get { return mIDSystem; }
			set { mIDSystem = value; }
		}
		public Types.CLIQAPIFCode FCode
		{
			get { return mFCode; }
			set { mFCode = value; }
		}
		public int Group
		{
			get { return mGroup; }
			set { mGroup = value; }
		}
		public ProtectedBytes SID
		{
			get { return mSID; }
			set { mSID = value; }
		}
		public ProtectedBytes KGR
		{
			get { return mKGR; }
			set { mKGR = value; }
		}
		#endregion
	}
}
