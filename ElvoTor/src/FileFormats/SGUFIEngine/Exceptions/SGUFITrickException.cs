/*
 * Groups four trick-related SGUFI exceptions into two regions: one for parse or wrong-content
 * failures and one for read failures. Each forwards its constructor arguments to
 * SGUFIBaseException unchanged and overrides ToUserText to return a distinct LanguageManager key,
 * so the type that is caught decides the text shown.
 */
using ElvoTor.FileFormats.SGUFIEngine.Exceptions.Base;
using System;

namespace ElvoTor.FileFormats.SGUFIEngine.Exceptions
{
    #region Parse and InfoWrong
    /// <summary>
    /// Its key concerns an unknown compression type, which is separate from the decompression
    /// failure type in SGUFIReadExceptions.cs.
    /// </summary>
    public class SGUFITrickCompressionTypeInvalid : SGUFIBaseException
    {
        public SGUFITrickCompressionTypeInvalid()
            : base(String.Empty, null)
        {
        }

        public SGUFITrickCompressionTypeInvalid(Exception innerException)
            : base(String.Empty, innerException)
        {
        }

        /// <summary>
        /// The message goes to the base as given; the ToUserText override never reads it.
        /// </summary>
        public SGUFITrickCompressionTypeInvalid(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public override string ToUserText()
        {
            return LanguageManager["sgufiexception.txt_trickinformationcompressiontypeunknow"];
        }
    }

    /// <summary>
    /// Its key describes trick information that is not correct, as distinct from the read and parse
    /// failure types in the region below.
    /// </summary>
    public class SGUFITrickInformationNotCorrectException : SGUFIBaseException
    {
        public SGUFITrickInformationNotCorrectException()
            : base(String.Empty, null)
        {
        }

        public SGUFITrickInformationNotCorrectException(Exception innerException)
            : base(String.Empty, innerException)
        {
        }

        public SGUFITrickInformationNotCorrectException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public override string ToUserText()
        {
            return LanguageManager["sgufiexception.txt_trickinformationnotcorrect"];
        }
    }
    #endregion

    #region Reading Exceptions
    /// <summary>
    /// Read and parse failures of trick information get separate types and keys, so a handler can
    /// tell them apart by type alone.
    /// </summary>
    public class SGUFITrickInformationCannotBeReadException : SGUFIBaseException
    {
        public SGUFITrickInformationCannotBeReadException()
            : base(String.Empty, null)
        {
        }

        public SGUFITrickInformationCannotBeReadException(Exception innerException)
            : base(String.Empty, innerException)
        {
        }

        public SGUFITrickInformationCannotBeReadException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public override string ToUserText()
        {
            return LanguageManager["sgufiexception.txt_trickinformationcannotbereadexception"];
        }
    }
    /// <summary>
    /// The parse variant, whose override returns the trick information parse key instead of the
    /// read key above.
    /// </summary>
    public class SGUFITrickInformationCannotBeParsedException : SGUFIBaseException
    {
        public SGUFITrickInformationCannotBeParsedException()
            : base(String.Empty, null)
        {
        }

        public SGUFITrickInformationCannotBeParsedException(Exception innerException)
            : base(String.Empty, innerException)
        {
        }

        public SGUFITrickInformationCannotBeParsedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public override string ToUserText()
        {
            return LanguageManager["sgufiexception.txt_trickinformationcannotbeparsedexception"];
        }
    }
    #endregion
}
