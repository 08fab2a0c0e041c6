namespace ElvoTor.Managers.DBUpdates.Utils
{
    /// <summary>
    /// Where the DB updates manager finds the DB update classes: the program's own assembly file,
    /// and the name of their base class; and the table column names some updates pass as parameters.
    /// </summary>
    public static class Constants
    {
        public static readonly string MANAGERS_DLL = typeof(Constants).Assembly.ManifestModule.Name;
        public const string DBUPDATE = "DBUpdateBase";

        public static class DatabaseTableColumns
        {
            public static class CliqSecInfo
            {
                public const string ID = Properties.Resources.IDSystem;
                public const string PID = Properties.Resources.CLIQSecInfo;
            }

            public static class CryptoKeys
            {
                public const string ID = nameof(ID);
                public const string IDExternal = nameof(IDExternal);
                public const string IDBackupStorageFileName = nameof(IDBackupStorageFileName);
                public const string IDRandomModifier = nameof(IDRandomModifier);
            }

            public static class RandomModifiers
            {
                public const string IDPossibleHardLock = nameof(IDPossibleHardLock);
                public const string IDPossibleMechLock = nameof(IDPossibleMechLock);
                public const string IDBackupStorageFileName = nameof(IDBackupStorageFileName);
                public const string IDLockTypeHardLock = nameof(IDLockTypeHardLock);
                public const string IDLockTypeMechLock = nameof(IDLockTypeMechLock);
            }
        }
    }
}
