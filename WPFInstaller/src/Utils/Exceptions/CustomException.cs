/*
 * Defines an exception base whose message defaults to empty and whose user-facing text subclasses
 * can override.
 */
using System;

namespace WPFInstaller.Utils.Exceptions
{
    public class CustomException : Exception
    {
        public CustomException() : base("", null) { }
        public CustomException(Exception innerException) : base("", innerException) { }
        public CustomException(string message, Exception innerException) : base(message, innerException) { }

        /// <summary>
        /// Returns Message, which is empty unless the constructor taking a message was used.
        /// </summary>
        public virtual string ToUserText() => Message;
    }
}
