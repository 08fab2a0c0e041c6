/*
 * Holds the single parsing exception for the table of systems. Like its read counterpart in
 * SGUFIReadExceptions.cs, it only forwards constructor arguments to SGUFIBaseException and
 * overrides ToUserText with its own LanguageManager key.
 */
using ElvoTor.FileFormats.SGUFIEngine.Exceptions.Base;
using System;

namespace ElvoTor.FileFormats.SGUFIEngine.Exceptions
{
    #region Parsing exceptions
    public class SGUFITableOfSystemsCannotBeParsedException : SGUFIBaseException
    {
        public SGUFITableOfSystemsCannotBeParsedException()
            : base(String.Empty, null)
        {
        }

        public SGUFITableOfSystemsCannotBeParsedException(Exception innerException)
            : base(String.Empty, innerException)
        {
        }

        public SGUFITableOfSystemsCannotBeParsedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public override string ToUserText()
        {
            // This key differs from the read variant's, so the read and parse failures get
            // distinct texts.
            return LanguageManager["sgufiexception.txt_tableofsystemsparseexception"];
        }
    }
    #endregion
}
