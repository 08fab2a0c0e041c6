/*
 * Base exception for service-locator failures: constructors pass an optional message and inner
 * exception on to CustomException, while the text shown to users stays generic.
 */
using System;
using WPFInstaller.Utils.Exceptions;

namespace WPFInstaller.CustomExceptions.ServiceLocator.Base
{
    public class ServiceLocatorBaseException : CustomException
    {
        public ServiceLocatorBaseException() : base("", null)
        { }

        public ServiceLocatorBaseException(Exception innerException) : base("", innerException)
        { }

        public ServiceLocatorBaseException(string message, Exception innerException) : base(message, innerException)
        { }

        /// <summary>
        /// Returns the same support notice for every instance, ignoring the message and inner
        /// exception.
        /// </summary>
        public override string ToUserText()
        {
            return "Internal error occured.\nPlease contact technical support."; ;
        }
    }
}
