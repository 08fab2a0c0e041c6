/*
 * Collects the system keys of an import in one list, alongside a single encrypted RND value held
 * once for the whole collection rather than per key.
 */
using ElvoTor.Utils.Security;
using System.Collections.Generic;

namespace ElvoTor.CLIQApi.Parts.DataModel.ImportExport
{
	public class CLIQAPIImportSystemKeysInformation
    {
		#region Message Varaibles

		/// <summary>
		/// Readonly and exposed without a setter, so callers add and remove entries on this one
		/// list but cannot replace it; it is created empty in the constructor, so it is never null.
		/// </summary>
		private readonly List<CLIQAPIImportSystemKeyInformation> mSystemKeys;
		private ProtectedBytes mEncryptedRND;

		#endregion

		#region Constructors

		public CLIQAPIImportSystemKeysInformation()
		{
			mSystemKeys = new List<CLIQAPIImportSystemKeyInformation>();
        }
		#endregion

		#region Getter / Setter
		public List<CLIQAPIImportSystemKeyInformation> SystemKeys
		{
			get { return mSystemKeys; }
		}
		public ProtectedBytes encryptedRND
		{
			get { return mEncryptedRND; }
			set { mEncryptedRND = value; }
		}
		#endregion
	}
}
