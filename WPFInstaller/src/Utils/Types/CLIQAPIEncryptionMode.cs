namespace WPFInstaller.Utils.Types
{
    /// <summary>
    /// Enum that defines the mode of encryption.
    /// </summary>
    public enum CLIQAPIEncryptionMode
    {
        /// <summary>
        /// ECB is 0, so an unset mode defaults to ECB.
        /// </summary>
        ECB,            // Eletronic code book
        CBC             // Cipher block chained
    }
}
