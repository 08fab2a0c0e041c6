namespace ElvoTor.CLIQApi
{
    /// <summary>
    /// Texts the device API parts write to the technical log.
    /// </summary>
    public static class LogMessages
    {
        public const string EncryptingCertificateForWallPD = "Encrypting certificate for WallPD.";
        public const string GetDatabaseEncryptionKeyForWallPD = "Get database encryption key for WallPD.";
        public const string EncryptingCertificateDataForWallPD = "Encrypting certificate data for WallPD.";
        public const string EncryptingCertificateForWallPDError = "Encrypting certificate for WallPD error.";
        public const string DecryptingCertificateForWallPD = "Decrypting certificate for WallPD.";
        public const string DecryptingCertificateDataForWallPD = "Decrypting certificate data for WallPD.";
        public const string DecryptingCertificateForWallPDError = "Decrypting certificate for WallPD error.";
        public const string GetRemotePDHMACKeyForWallPD = "Get remote PD HMAC key for WallPD.";
        public const string DecryptingHMACKeyForWallPD = "Decrypting HMAC key for WallPD.";
        public const string DecryptingHMACKeyForWallPDError = "Decrypting HMAC key for WallPD error.";
        public const string DecryptingUpdateKeyForWallPD = "Decrypting update key for WallPD.";
        public const string DecryptingUpdateKeyForWallPDError = "Decrypting update key for WallPD error.";
    }
}
