using ElvoTor.FileFormats.SGUFIEngine.Exceptions.Base;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using System;

namespace ElvoTor.FileFormats.SGUFIEngine.Exceptions
{
    /// <summary>
    /// Raised when the file does not start with the SGUFI file signature.
    /// </summary>
    public class SGUFIFileSignatureNotValidException : SGUFIBaseException
    {
        public SGUFIFileSignatureNotValidException(string fileSignature)
            : base("File signature not valid: " + fileSignature, null)
        {
        }
    }

    /// <summary>
    /// Raised when the header version is not one the reader supports.
    /// </summary>
    public class SGUFIHeaderVersionNotValidException : SGUFIBaseException
    {
        public SGUFIHeaderVersionNotValidException(int major, int minor)
            : base(String.Format("Header version not valid: {0}.{1}", major, minor), null)
        {
        }
    }

    /// <summary>
    /// Raised when no section data class is registered for a section type.
    /// </summary>
    public class SGUFISectionDataClassNotFoundException : SGUFIBaseException
    {
        public SGUFISectionDataClassNotFoundException(SGUFISectionType sectionType)
            : base("Section data class not found: " + sectionType, null)
        {
        }
    }

    /// <summary>
    /// Raised when no post reader class is registered for a section type.
    /// </summary>
    public class SGUFISectionPostReaderClassNotFoundException : SGUFIBaseException
    {
        public SGUFISectionPostReaderClassNotFoundException(SGUFISectionType sectionType)
            : base("Section post reader class not found: " + sectionType, null)
        {
        }
    }

    /// <summary>
    /// Raised when the trick information has no parameter for a trick flag.
    /// </summary>
    public class SGUFITrickFlagParameterIndexNotFoundException : SGUFIBaseException
    {
        public SGUFITrickFlagParameterIndexNotFoundException(SGUFITrickType trickType)
            : base("Trick flag parameter not found: " + trickType, null)
        {
        }
    }

    /// <summary>
    /// Raised when the parameter of a trick flag holds a value that is not valid.
    /// </summary>
    public class SGUFITrickFlagParameterValueNotValidException : SGUFIBaseException
    {
        public SGUFITrickFlagParameterValueNotValidException(SGUFITrickType trickType)
            : base("Trick flag parameter value not valid: " + trickType, null)
        {
        }
    }
}
