using System;

namespace ElvoTor.FileFormats.Backup.Types
{
    /// <summary>
    /// Type of backup file
    /// </summary>
    public enum ManagerBackupType
    {
        /// <summary>
        /// Not defined
        /// </summary>
        None,

        /// <summary>
        /// Complete backup file
        /// </summary>
        Full,

        /// <summary>
        /// Individual system backup file
        /// </summary>
        System
    }
}
