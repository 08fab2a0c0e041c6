/*
 * Common base for the SGUFI exceptions: its three constructors hand a message and an optional
 * inner exception straight to CustomException, and ToUserText supplies a generic text key.
 */
using ElvoTor.Utils.Exceptions;
using System;

namespace ElvoTor.FileFormats.SGUFIEngine.Exceptions.Base
{
    public class SGUFIBaseException : CustomException
    {
        public SGUFIBaseException()
            : base(String.Empty, null)
        {
        }

        public SGUFIBaseException(Exception innerException)
            : base(String.Empty, innerException)
        {
        }

        public SGUFIBaseException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Every subclass shown overrides this, so a handler catching the base type still gets the
        /// subclass's own text through virtual dispatch.
        /// </summary>
        public override string ToUserText()
        {
            return LanguageManager["sgufiexception.txt_baseexception"];
        }
    }
}
