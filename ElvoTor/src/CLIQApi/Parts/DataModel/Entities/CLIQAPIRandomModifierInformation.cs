/*
 * Pairs a key modifier with its MAC value for one system and file, both held as ProtectedBytes;
 * the class only stores what callers assign and does no checking of one against the other.
 */
using ElvoTor.Utils.Security;

namespace ElvoTor.CLIQApi.Parts.DataModel.Entities
{
    public class CLIQAPIRandomModifierInformation
    {
		#region Message Varaibles

		private int mIDSystem;
		private int mIDFile;
		private ProtectedBytes mKeyModifier;
		private ProtectedBytes mMAC;

		#endregion

		#region Constructors

		public CLIQAPIRandomModifierInformation()
		{
			IDSystem = 0;
			IDFile = 0;
			KeyModifier = null;
			MAC = null;
		}
		#endregion

		#region Getter / Setter
		public int IDSystem
		{
			get { return mIDSystem; }
			set { mIDSystem = value; }
		}
		/// <summary>
		/// Unlike in CLIQAPICryptoKeyInformation, the file identifier here is an int rather than a
		/// byte, so values above 255 fit.
		/// </summary>
		public int IDFile
		{
			get { return mIDFile; }
			set { mIDFile = value; }
		}
		public ProtectedBytes KeyModifier
		{
			get { return mKeyModifier; }
			set { mKeyModifier = value; }
		}
		public ProtectedBytes MAC
		{
			get { return mMAC; }
			set { mMAC = value; }
		}
		#endregion
	}
}
