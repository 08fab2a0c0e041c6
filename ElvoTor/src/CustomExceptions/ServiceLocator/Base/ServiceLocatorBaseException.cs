using ElvoTor.Utils.Exceptions;
using System;

namespace ElvoTor.CustomExceptions.ServiceLocator.Base
{
    /// <summary>
    /// Base exception for all service locator related custom exceptions
    /// </summary>
    public class ServiceLocatorBaseException : CustomException
    {
        public ServiceLocatorBaseException(string message, Exception innerException) : base(message, innerException) { }
    }
}
