using ElvoTor.CLIQApi.Exceptions.Base;
using System;

namespace ElvoTor.CLIQApi.Exceptions.Database.EncryptionKey
{
    /// <summary>
    /// The system holds no key for the requested file.
    /// </summary>
    public class CLIQAPIDatabaseEncryptionKeyNoFileExistsInSystemException : CLIQAPIBaseException
    {
        public CLIQAPIDatabaseEncryptionKeyNoFileExistsInSystemException() : base("", null)
        {

        }

        public CLIQAPIDatabaseEncryptionKeyNoFileExistsInSystemException(Exception innerException) : base("", innerException)
        {

        }

        public CLIQAPIDatabaseEncryptionKeyNoFileExistsInSystemException(string message, Exception innerException) : base(message, innerException)
        {

        }
    }
}
