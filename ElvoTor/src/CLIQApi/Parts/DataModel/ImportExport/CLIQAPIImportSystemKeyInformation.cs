/*
 * Describes one system key in an import, identified by MKS, FCode, group, UID and version,
 * together with its encrypted key and secret data. Instances are collected in
 * CLIQAPIImportSystemKeysInformation.SystemKeys.
 */
using ElvoTor.CLIQApi.Types;
using ElvoTor.Utils.Security;
using System;

namespace ElvoTor.CLIQApi.Parts.DataModel.ImportExport
{
    public class CLIQAPIImportSystemKeyInformation
    {
		#region Message Varaibles

		private string mMKS;
		private CLIQAPIFCode mFCode;
		private int mGR;
		private int mUID;
		private int mVersion;
		private ProtectedBytes mEncryptedKSWID;
		private ProtectedBytes mEncryptedSecretData;

		#endregion

		#region Constructors

		public CLIQAPIImportSystemKeyInformation()
		{
			MKS = "";
			FCode = CLIQAPIFCode.None;
			// GR and UID start at -1 rather than the 0 used by CLIQAPISystemKeyInformation, so -1,
			// not 0, is what an unassigned group or UID reads as, and Version starts at 1.
			GR = -1;
			UID = -1;
			Version = 1;
		}
        #endregion

        #region Getter / Setter
        public string MKS
		{
			get { return mMKS; }
			set { mMKS = value; }
		}
		public CLIQAPIFCode FCode
		{
			get { return mFCode; }
			set { mFCode = value; }
		}
		public int GR
		{
			get { return mGR; }
			set { mGR = value; }
		}
		public int UID
		{
			get { return mUID; }
			set { mUID = value; }
		}
		public int Version
		{
			get { return mVersion; }
			set { mVersion = value; }
		}
		public ProtectedBytes EncryptedKSWID
		{
			get { return mEncryptedKSWID; }
			set { mEncryptedKSWID = value; }
		}
		public ProtectedBytes EncryptedSecretData
		{
			get { return mEncryptedSecretData; }
			set { mEncryptedSecretData = value; }
		}
  		#endregion
	}
}
