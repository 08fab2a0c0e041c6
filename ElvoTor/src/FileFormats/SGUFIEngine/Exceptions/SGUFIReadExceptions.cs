/*
 * Declares seven SGUFI exception types, each a thin subclass of SGUFIBaseException. Every one has
 * the same three constructors, which pass an empty or given message and an optional inner
 * exception unchanged to the base. They differ only in the LanguageManager key their ToUserText
 * override returns. A thrower can wrap the underlying exception through the one-argument
 * constructor, and a handler catching SGUFIBaseException gets the matching text without checking
 * the concrete type.
 */
using ElvoTor.FileFormats.SGUFIEngine.Exceptions.Base;
using System;

namespace ElvoTor.FileFormats.SGUFIEngine.Exceptions
{
    public class SGUFITableOfSystemsCannotBeReadException : SGUFIBaseException
    {
        /// <summary>
        /// Both the message and the inner exception are left empty here, so only the type and its
        /// ToUserText key describe the failure.
        /// </summary>
        public SGUFITableOfSystemsCannotBeReadException()
            : base(String.Empty, null)
        {
        }

        /// <summary>
        /// Use this form to hand the original exception on to the base while the message stays
        /// empty.
        /// </summary>
        public SGUFITableOfSystemsCannotBeReadException(Exception innerException)
            : base(String.Empty, innerException)
        {
        }

        public SGUFITableOfSystemsCannotBeReadException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public override string ToUserText()
        {
            // LanguageManager is indexed with this exact key string, so edit it only together with
            // the entry it names.
            return LanguageManager["sgufiexception.txt_tableofsystemsnotcanbereadexception"];
        }
    }

    /// <summary>
    /// This type returns the target information read key, and the type below returns the parse key,
    /// so a handler can tell the two failures apart by type.
    /// </summary>
    public class SGUFITargetInformationCannotBeReadException : SGUFIBaseException
    {
        public SGUFITargetInformationCannotBeReadException()
            : base(String.Empty, null)
        {
        }

        public SGUFITargetInformationCannotBeReadException(Exception innerException)
            : base(String.Empty, innerException)
        {
        }

        /// <summary>
        /// The message is passed through unchanged, but ToUserText ignores it and always returns
        /// its fixed key.
        /// </summary>
        public SGUFITargetInformationCannotBeReadException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public override string ToUserText()
        {
            return LanguageManager["sgufiexception.txt_targetinformationcannotbereadexception"];
        }
    }

    public class SGUFITargetInformationCannotBeParsedException : SGUFIBaseException
    {
        public SGUFITargetInformationCannotBeParsedException()
            : base(String.Empty, null)
        {
        }

        public SGUFITargetInformationCannotBeParsedException(Exception innerException)
            : base(String.Empty, innerException)
        {
        }

        public SGUFITargetInformationCannotBeParsedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public override string ToUserText()
        {
            return LanguageManager["sgufiexception.txt_targetinformationparseexception"];
        }
    }

    /// <summary>
    /// Header read failure and header CRC mismatch are separate types with separate keys, so a
    /// catch block can treat them differently.
    /// </summary>
    public class SGUFIHeaderCannotBeReadException : SGUFIBaseException
    {
        public SGUFIHeaderCannotBeReadException()
            : base(String.Empty, null)
        {
        }

        public SGUFIHeaderCannotBeReadException(Exception innerException)
            : base(String.Empty, innerException)
        {
        }

        public SGUFIHeaderCannotBeReadException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public override string ToUserText()
        {
            return LanguageManager["sgufiexception.txt_headerinformationcannotbereadexception"];
        }
    }


    public class SGUFIHeaderCRCNotValidException : SGUFIBaseException
    {
        public SGUFIHeaderCRCNotValidException()
            : base(String.Empty, null)
        {
        }

        public SGUFIHeaderCRCNotValidException(Exception innerException)
            : base(String.Empty, innerException)
        {
        }

        public SGUFIHeaderCRCNotValidException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public override string ToUserText()
        {
            return LanguageManager["sgufiexception.txt_headerinformationcrccocurrupton"];
        }
    }

    /// <summary>
    /// Same layout as the header CRC type above, but its ToUserText returns the trick information
    /// CRC key.
    /// </summary>
    public class SGUFITrickCRCNotValidException : SGUFIBaseException
    {
        public SGUFITrickCRCNotValidException()
            : base(String.Empty, null)
        {
        }

        public SGUFITrickCRCNotValidException(Exception innerException)
            : base(String.Empty, innerException)
        {
        }

        public SGUFITrickCRCNotValidException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public override string ToUserText()
        {
            return LanguageManager["sgufiexception.txt_trickinformationcrccocurrupton"];
        }
    }

    /// <summary>
    /// Its key concerns trick decompression; the compression-type and other trick exceptions are
    /// declared in SGUFITrickException.cs.
    /// </summary>
    public class SGUFITrickDecompressingException : SGUFIBaseException
    {
        public SGUFITrickDecompressingException()
            : base(String.Empty, null)
        {
        }

        public SGUFITrickDecompressingException(Exception innerException)
            : base(String.Empty, innerException)
        {
        }

        public SGUFITrickDecompressingException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public override string ToUserText()
        {
            return LanguageManager["sgufiexception.txt_trickinformationcannotbedecompressed"];
        }
    }
}
