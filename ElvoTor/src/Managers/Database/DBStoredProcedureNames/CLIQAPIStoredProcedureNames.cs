/*
 * Groups six per-table sets of routine names for the AES side of the API behind one object. The
 * constructor builds each set with its own schema string, and a read-only property hands it out. A
 * caller reaches a routine name in two steps: AESSoftware.GetSoftware, for example, joins the
 * "aesSoftware" schema with "GetSoftware". Nothing changes after construction.
 */
using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;
using System;

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
    /// <summary>
    /// This class has no schema of its own and does not derive from StoredProcedureNamesBase. It
    /// only gathers the per-table sets.
    /// </summary>
    public class CLIQAPIStoredProcedureNames
    {
        #region private

        /// <summary>
        /// These fields back the properties below. Only the private setters write them, so outside
        /// code cannot swap a set for another.
        /// </summary>
        private CLIQAPIAESSoftwareStoredProcedureNames _cliqAPIAESSoftwareStoredProcedureNames;
        private CLIQAPIAESSystemsStoredProcedureNames _cliqAPIAESSystemsStoredProcedureNames;
        private CLIQAPIAESGroupsStoredProcedureNames _cliqAPIAESGroupsStoredProcedureNames;
        private CLIQAPIAESSystemKeysStoredProcedureNames _cliqAPIAESSystemKeysStoredProcedureNames;
        private CLIQAPIAESRandomModifiersStoredProcedureNames _cliqAPIAESRandomModifiersStoredProcedureNames;
        private CLIQAPIAESCryptoKeysStoredProcedureNames _cliqAPIAESCryptoKeysStoredProcedureNames;

        #endregion

        #region constructor

        /// <summary>
        /// Each name set takes the schema of its own table, so a name comes out as
        /// "aesSoftware.Get".
        /// </summary>
        public CLIQAPIStoredProcedureNames()
        {
            // Each schema string is passed as it stands. Changing one here moves every routine of
            // that set to the new schema: with "aesSW" in place of "aesSoftware", GetSoftware
            // would name a routine in aesSW instead.
            AESSoftware = new CLIQAPIAESSoftwareStoredProcedureNames("aesSoftware");
            AESSystems = new CLIQAPIAESSystemsStoredProcedureNames("aesSystems");
            AESGroups = new CLIQAPIAESGroupsStoredProcedureNames("aesGroups");
            AESSystemKeys = new CLIQAPIAESSystemKeysStoredProcedureNames("aesSystemKeys");
            AESRandomModifiers = new CLIQAPIAESRandomModifiersStoredProcedureNames("aesRandomModifiers");
            AESCryptoKeys = new CLIQAPIAESCryptoKeysStoredProcedureNames("aesCryptoKeys");
        }

        #endregion

        #region public

        /*
         Software methods
         */
        public CLIQAPIAESSoftwareStoredProcedureNames AESSoftware
        {
            // The constructor sets these properties once and the setters are private, so callers
            // always get the same instances for the life of this object.
            get { return _cliqAPIAESSoftwareStoredProcedureNames; }
            // Only the constructor calls this setter. A later call would replace the instance that
            // every caller sees.
            private set { _cliqAPIAESSoftwareStoredProcedureNames = value; }
        }

        /*
         System methods
         */
        public CLIQAPIAESSystemsStoredProcedureNames AESSystems
        {
            get { return _cliqAPIAESSystemsStoredProcedureNames; }
            private set { _cliqAPIAESSystemsStoredProcedureNames = value; }
        }

        /*
		 Group methods
		 */
        public CLIQAPIAESGroupsStoredProcedureNames AESGroups
        {
            get { return _cliqAPIAESGroupsStoredProcedureNames; }
            private set { _cliqAPIAESGroupsStoredProcedureNames = value; }
        }

        /*
		 System key methods
		 */
        public CLIQAPIAESSystemKeysStoredProcedureNames AESSystemKeys
        {
            get { return _cliqAPIAESSystemKeysStoredProcedureNames; }
            private set { _cliqAPIAESSystemKeysStoredProcedureNames = value; }
        }

        /*
		 Random Modifier methods
		 */
        public CLIQAPIAESRandomModifiersStoredProcedureNames AESRandomModifiers
        {
            get { return _cliqAPIAESRandomModifiersStoredProcedureNames; }
            private set { _cliqAPIAESRandomModifiersStoredProcedureNames = value; }
        }

        /*
		 Generated Crypto Keys methods
		 */
        public CLIQAPIAESCryptoKeysStoredProcedureNames AESCryptoKeys
        {
            // Like the other five, this property is never null once constructed, because the
            // constructor assigns a new instance before any caller can read it.
            get { return _cliqAPIAESCryptoKeysStoredProcedureNames; }
            private set { _cliqAPIAESCryptoKeysStoredProcedureNames = value; }
        }

        #endregion

    }
}
