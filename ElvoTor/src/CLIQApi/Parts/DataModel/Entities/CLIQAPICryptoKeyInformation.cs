/*
 * Holds one crypto key record as a plain mutable bag: two int identifiers, a byte-sized file
 * identifier and the key bytes held as ProtectedBytes, with no validation or behaviour of its own.
 */
using ElvoTor.Utils.Security;

namespace ElvoTor.CLIQApi.Parts.DataModel.Entities
{
    public class CLIQAPICryptoKeyInformation
    {
		#region Message Varaibles

		private int mIDSystem;
		private int mIDSystemKey;
		private byte mIDFile;
		private ProtectedBytes mCryptoKey;

		#endregion

		#region Constructors

		/// <summary>
		/// Every identifier starts at zero and the key at null, so a fresh instance carries no key
		/// until CryptoKey is set.
		/// </summary>
		public CLIQAPICryptoKeyInformation()
		{
			IDSystem = 0;
			IDSystemKey = 0;
			IDFile = 0;
			CryptoKey = null;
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
		public byte IDFile
		{
			get { return mIDFile; }
			set { mIDFile = value; }
		}
		public ProtectedBytes CryptoKey
		{
			get { return mCryptoKey; }
			set { mCryptoKey = value; }
		}
		#endregion
	}
}
