using System;
using ElvoTor.CustomExceptions.ServiceLocator.Base;
using ElvoTor.Utils.Exceptions;

namespace ElvoTor.CustomExceptions.ServiceLocator
{
    /// <summary>
    /// Raised when a service type is registered a second time; keeps that type for diagnostics.
    /// </summary>
    public class ServiceLocatorServiceAlreadyRegisteredException : ServiceLocatorBaseException
    {
        private Type m_ServiceType;

        #region Constructors

        /// <summary>
        /// Passes an empty message to the base, so the type shows up only in ToString.
        /// </summary>
        public ServiceLocatorServiceAlreadyRegisteredException(Type serviceType) : base(String.Empty, null)
        {
            m_ServiceType = serviceType;
        }

        public ServiceLocatorServiceAlreadyRegisteredException(Type serviceType, Exception innerException) : base(String.Empty, innerException)
        {
            m_ServiceType = serviceType;
        }

        public ServiceLocatorServiceAlreadyRegisteredException(Type serviceType, String message, Exception innerException) : base(message, innerException)
        {
            m_ServiceType = serviceType;
        }

        #endregion

        #region Overrides

        public override string ToString()
        {
            var exceptionData = new ExceptionData(this);
            // Appends the service type so the logged text names which registration is repeated.
            exceptionData.AddCustomData("ServiceType: " + m_ServiceType.ToString());
            return exceptionData.ToString();
        }

        public override string ToUserText()
        {
            // Returns the translated resource text, not the exception message.
            return LanguageManager["ServiceLocatorServiceAlreadyRegisteredException"];
        }

        #endregion
    }
}
