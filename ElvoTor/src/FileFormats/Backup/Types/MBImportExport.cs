namespace ElvoTor.FileFormats.Backup.Types
{
    /// <summary>
    /// Enumerates possible results of an backup export operation
    /// </summary>
    public enum MBExportResult
    {
        /// <summary>
        /// Not assigned
        /// </summary>
        None,

        /// <summary>
        /// Unknown error
        /// </summary>
        UnknownError,

        /// <summary>
        /// Export process cancelled by the user
        /// </summary>
        Cancelled,

        /// <summary>
        /// Export OK
        /// </summary>
        OK
    }

    /// <summary>
    /// Enumerates possible results of an backup import operation
    /// </summary>
    public enum MBImportResult
    {
        /// <summary>
        /// Not assigned
        /// </summary>
        None,

        /// <summary>
        /// Unknown error
        /// </summary>
        UnknownError,

        /// <summary>
        /// Import process cancelled by the user
        /// </summary>
        Cancelled,

        /// <summary>
        /// Import OK
        /// </summary>
        OK
    }
}
