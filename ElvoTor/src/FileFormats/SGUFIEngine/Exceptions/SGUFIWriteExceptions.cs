/*
 * Declares two SGUFI exceptions about creator information, one for parse failures and one for read
 * failures. Each forwards its constructor arguments to SGUFIBaseException and returns its own
 * LanguageManager key from ToUserText.
 */
using ElvoTor.FileFormats.SGUFIEngine.Exceptions.Base;
using System;

namespace ElvoTor.FileFormats.SGUFIEngine.Exceptions
{
    #region Parsing Exceptions
    /// <summary>
    /// The parse variant; its region label and key both name parsing, which keeps it distinct from
    /// the read type below.
    /// </summary>
    public class SGUFICreatorInformationCannotBeParsedException : SGUFIBaseException
    {
        public SGUFICreatorInformationCannotBeParsedException()
            : base(String.Empty, null)
        {
        }

        public SGUFICreatorInformationCannotBeParsedException(Exception innerException)
            : base(String.Empty, innerException)
        {
        }

        public SGUFICreatorInformationCannotBeParsedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public override string ToUserText()
        {
            return LanguageManager["sgufiexception.txt_creatorinformationcannotbeparsedexception"];
        }
    }
    #endregion

    #region Reading Exceptions
    /// <summary>
    /// The read variant of the creator information failure; the one-argument constructor hands the
    /// original exception on to the base with an empty message.
    /// </summary>
    public class SGUFICreatorInformationCannotBeReadException : SGUFIBaseException
    {
        public SGUFICreatorInformationCannotBeReadException()
            : base(String.Empty, null)
        {
        }

        public SGUFICreatorInformationCannotBeReadException(Exception innerException)
            : base(String.Empty, innerException)
        {
        }

        public SGUFICreatorInformationCannotBeReadException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public override string ToUserText()
        {
            return LanguageManager["sgufiexception.txt_creatorinformationcannotbereadexception"];
        }
    }
    #endregion
}
