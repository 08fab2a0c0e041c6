namespace ElvoTor.CLIQApi.Types
{
    /// <summary>
    /// KeyStatus
    /// </summary>
    public enum CLIQAPISystemKeyStatus : int
    {
        /// <summary>
        /// None = -1 means no status, and is distinct from Inactive = 0.
        /// </summary>
        None = -1,
        /// <summary>
        /// Key is inactive
        /// </summary>
        Inactive = 0,
        /// <summary>
        /// Key is active
        /// </summary>
        Active = 1,
        /// <summary>
        /// KEY is deleted
        /// </summary>
        Deleted = 2
    }
}
