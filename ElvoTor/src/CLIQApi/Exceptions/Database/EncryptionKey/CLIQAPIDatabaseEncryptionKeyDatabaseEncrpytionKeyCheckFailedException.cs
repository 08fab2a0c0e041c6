using ElvoTor.CLIQApi.Exceptions.Base;
using System;

namespace ElvoTor.CLIQApi.Exceptions.Database.EncryptionKey
{
    /// <summary>
    /// The database encryption key does not match the MAC stored for its file.
    /// </summary>
    public class CLIQAPIDatabaseEncryptionKeyDatabaseEncrpytionKeyCheckFailedException : CLIQAPIBaseException
    {
        public CLIQAPIDatabaseEncryptionKeyDatabaseEncrpytionKeyCheckFailedException() : base("", null)
        {

        }

        public CLIQAPIDatabaseEncryptionKeyDatabaseEncrpytionKeyCheckFailedException(Exception innerException) : base("", innerException)
        {

        }

        public CLIQAPIDatabaseEncryptionKeyDatabaseEncrpytionKeyCheckFailedException(string message, Exception innerException) : base(message, innerException)
        {

        }
    }
}
