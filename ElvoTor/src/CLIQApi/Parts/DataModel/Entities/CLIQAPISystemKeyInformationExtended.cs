/*
 * Extends the system key record with a version number and six byte-valued fields, each held as
 * ProtectedBytes, so one object carries both the identifying data inherited from the base class
 * and the key's secret values.
 */
using ElvoTor.Utils.Security;
using System;

namespace ElvoTor.CLIQApi.Parts.DataModel.Entities
{
	public class CLIQAPISystemKeyInformationExtended : CLIQAPISystemKeyInformation
    {
		#region Message Varaibles

		private int mVersion;
		private ProtectedBytes mKSWIDPWD;
		private ProtectedBytes mKswid;
		private ProtectedBytes mPIN;
		private ProtectedBytes mPUK;
		private ProtectedBytes mKUpdate;
		private ProtectedBytes mKV2HMacKey;

		#endregion

		#region Constructors

		/// <summary>
		/// The body is empty, but the base constructor still runs first and sets the inherited
		/// defaults; Version stays 0 and every byte field stays null until assigned.
		/// </summary>
		public CLIQAPISystemKeyInformationExtended()
		{
		}
		#endregion

		#region Getter / Setter
		public int Version
		{
			get { return mVersion; }
			set { mVersion = value; }
		}
		public ProtectedBytes KSWIDPWD
		{
			get { return mKSWIDPWD; }
			set { mKSWIDPWD = value; }
		}
		public ProtectedBytes Kswid
		{
			get { return mKswid; }
			set { mKswid = value; }
		}
		public ProtectedBytes PIN
		{
			get { return mPIN; }
			set { mPIN = value; }
		}
		public ProtectedBytes PUK
		{
			get { return mPUK; }
			set { mPUK = value; }
		}
		public ProtectedBytes KUpdate
		{
			get { return mKUpdate; }
			set { mKUpdate = value; }
		}
		public ProtectedBytes KV2HMacKey
		{
			get { return mKV2HMacKey; }
			set { mKV2HMacKey = value; }
		}
		#endregion
	}
}
