namespace ElvoTor.CLIQApi.Types
{
    /// <summary>
    /// Encryption mode
    /// </summary>
    public enum CLIQAPIEncryptionMode : int
    {
        /// <summary>
        /// ECB = 0, CBC = 1.
        /// </summary>
        ECB = 0,
        CBC = 1,
    }
}
