/*
 * Describes one system in an import: its system type, MKS and three byte values held as
 * ProtectedBytes whose names mark them as encrypted. The class only stores these values and does
 * no decryption itself.
 */
using ElvoTor.CLIQApi.Types;
using ElvoTor.Utils.Security;

namespace ElvoTor.CLIQApi.Parts.DataModel.ImportExport
{
    public class CLIQAPIImportSystemInformation
    {
		#region Message Varaibles

		private CLIQAPISystemType mSystemType;
		private string mMKS;
		private ProtectedBytes mEncryptedRND;
		private ProtectedBytes mEncryptedSecretData;
		private ProtectedBytes mEncryptedKDesAA;

		#endregion

		#region Constructors

		/// <summary>
		/// Only SystemType and MKS get defaults, None and an empty string; the three encrypted
		/// values stay null until set.
		/// </summary>
		public CLIQAPIImportSystemInformation()
		{
			SystemType = CLIQAPISystemType.None;
			MKS = "";
		}
		#endregion

		#region Getter / Setter
		public CLIQAPISystemType SystemType
		{
			get { return mSystemType; }
			set { mSystemType = value; }
		}
		public string MKS
		{
			get { return mMKS; }
			set { mMKS = value; }
		}
		public ProtectedBytes EncryptedRND
		{
			get { return mEncryptedRND; }
			set { mEncryptedRND = value; }
		}
		public ProtectedBytes EncryptedSecretData
		{
			get { return mEncryptedSecretData; }
			set { mEncryptedSecretData = value; }
		}
        public ProtectedBytes EncryptedKDesAA
        {
			get { return mEncryptedKDesAA; }
			set { mEncryptedKDesAA = value; }
		}
		#endregion
	}
}
