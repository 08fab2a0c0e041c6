using ElvoTor.CLIQApi;
using ElvoTor.CLIQApi.Exceptions.Database.EncryptionKey;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Utils.Security;

namespace ElvoTor.CLIQApi.Interfaces
{
    /// <summary>
    /// Derives the local database encryption key from a system key. The summary says the system
    /// must be regenerated on any listed exception, so callers should not retry quietly.
    /// </summary>
    public interface ICLIQAPIDatabaseEncryption
    {
        /// <summary>
        /// The complete sequence to obtain the database encryption key.
        /// In case of an exception we must regenerate the system.
        /// </summary>
        /// <param name="idSystem">System ID</param>
        /// <param name="idSystemKey">System key ID</param>
        /// <param name="idFile">File ID</param>
        /// <param name="pdPort">PD port</param>
        /// <exception cref="CLIQAPIDatabaseEncryptionKeyEncryptedDatabaseEncryptionKeyException"></exception>
        /// <exception cref="CLIQAPIDatabaseEncryptionKeyDecryptedDatabaseEncryptionKeyException"></exception>
        /// <exception cref="CLIQAPIDatabaseEncryptionKeyNoSystemKeyForProtocol6Exception"></exception>
        /// <exception cref="CLIQAPIDatabaseEncryptionKeyNoBackupSystemKeyForProtocol6Exception"></exception>
        /// <exception cref="CLIQAPIDatabaseEncryptionKeyNoFileExistsInSystemException"></exception>
        /// <exception cref="CLIQAPIDatabaseEncryptionKeyDatabaseEncrpytionKeyCheckFailedException"></exception>
        ProtectedBytes GetDatabaseEncryptionKey(int idSystem, int idSystemKey, int idFile, 
            CLIQAPIPDPort pdPort = CLIQAPIPDPort.SystemKey);
    }
}
