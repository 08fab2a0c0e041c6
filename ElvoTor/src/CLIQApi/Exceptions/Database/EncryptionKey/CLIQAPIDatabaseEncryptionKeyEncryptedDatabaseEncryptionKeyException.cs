using ElvoTor.CLIQApi.Exceptions.Base;
using System;

namespace ElvoTor.CLIQApi.Exceptions.Database.EncryptionKey
{
    /// <summary>
    /// The stored database encryption key could not be decrypted with the system key.
    /// </summary>
    public class CLIQAPIDatabaseEncryptionKeyEncryptedDatabaseEncryptionKeyException : CLIQAPIBaseException
    {
        public CLIQAPIDatabaseEncryptionKeyEncryptedDatabaseEncryptionKeyException() : base("", null)
        {

        }

        public CLIQAPIDatabaseEncryptionKeyEncryptedDatabaseEncryptionKeyException(Exception innerException) : base("", innerException)
        {

        }

        public CLIQAPIDatabaseEncryptionKeyEncryptedDatabaseEncryptionKeyException(string message, Exception innerException) : base(message, innerException)
        {

        }
    }
}
