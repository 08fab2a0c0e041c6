namespace ElvoTor.CLIQApi.Types
{
    /// <summary>
    /// EncryptionType
    /// </summary>
    public enum CLIQAPIEncryptionMethod : int
    {
        /// <summary>
        /// Explicit values 0 to 2. TripleDES is 2, so the order is not strength order.
        /// </summary>
        DES = 0,
        AES = 1,
        TripleDES = 2,
        /// <summary>
        /// Frames go unencrypted.
        /// </summary>
        None = -1
    }
}
