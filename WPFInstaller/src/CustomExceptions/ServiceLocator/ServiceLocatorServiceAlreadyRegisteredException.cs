using System;
using WPFInstaller.CustomExceptions.ServiceLocator.Base;
using WPFInstaller.Utils.Exceptions;

namespace WPFInstaller.CustomExceptions.ServiceLocator
{
    /// <summary>
    /// Raised when a service type is registered a second time; keeps that type for diagnostics.
    /// </summary>
    public class ServiceLocatorServiceAlreadyRegisteredException : ServiceLocatorBaseException
    {
        private Type m_ServiceType;

        public ServiceLocatorServiceAlreadyRegisteredException(Type serviceType) : base(String.Empty, null)
        {
            m_ServiceType = serviceType;
        }

        public override string ToString()
        {
            var exceptionData = new ExceptionData(this);
            exceptionData.AddCustomData("ServiceType: " + m_ServiceType.ToString());
            return exceptionData.ToString();
        }
    }
}
