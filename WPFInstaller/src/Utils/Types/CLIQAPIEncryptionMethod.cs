namespace WPFInstaller.Utils.Types
{
    /// <summary>
    /// Enum that defines the method of encryption.
    /// </summary>
    public enum CLIQAPIEncryptionMethod
    {
        /// <summary>
        /// DES is 0, so an unset method defaults to DES.
        /// </summary>
        DES,            // Data Encryption Standard
        AES,            // Advanced Encryption Standard
        TripleDES       // Triple DES, uses 3 times DES
    }
}
