using System;
using System.Collections.Generic;
using System.Linq;

namespace ElvoTor.Utils.DependencyInjection
{
    /// <summary>
    /// Implements a basic Service Locator Pattern, using a singleton model
    /// </summary>
    public class ServiceLocator :IDisposable
    {
        /// <summary>
        /// Static storage, so every instance shares one registry, keyed by the exact generic type
        /// used at registration.
        /// </summary>
        private static Dictionary<Type, object> _eTypes_Objects = new Dictionary<Type, object>();

        /// <summary>
        /// Handles the resources of the nested registered services
        /// </summary>
        public void Dispose()
        {
            // Works on a copy of the values so that Clear afterwards does not run while they are
            // being iterated.
            List<object> temp = _eTypes_Objects.Values.ToList();
            int count = temp.Count;
            for(int i = 0; i < count; i++)
            {
                if(temp[i] is IDisposable)
                {
                    ((IDisposable)temp[i]).Dispose();
                }
                temp[i] = null;
            }
            // Once cleared, every later GetService returns default until the services are
            // registered again.
            _eTypes_Objects.Clear();
        }

        private static readonly ServiceLocator _instance = new ServiceLocator();

        public static ServiceLocator Current
        {
            get
            {
                return _instance;
            }
        }

        /// <summary>
        /// Attempts to retrieve the choosen registered service from the list
        /// </summary>
        public T GetService<T>()
        {
            object objService;
            // An unregistered type returns null or default instead of throwing.
            if (!_eTypes_Objects.TryGetValue(typeof(T), out objService))
                return default(T);
            return (T)objService;
        }

        ///<summary>
        ///Registers the requested service, on the service list
        /// </summary>
        /// <typeparam name="T">The service</typeparam>
        /// <param name="service">The assigned service object, for the service</param>
        /// <returns>The registered service, upon success</returns>
        /// <exception cref="CustomExceptions.ServiceLocator.ServiceLocatorServiceAlreadyRegisteredException"/>
        public T RegisterService<T>(object service)
        {
            object objService;
            // Each type can be registered only once. A second registration throws instead of
            // replacing the first.
            if (_eTypes_Objects.TryGetValue(typeof(T), out objService))
                throw new CustomExceptions.ServiceLocator.ServiceLocatorServiceAlreadyRegisteredException(typeof(T));
            _eTypes_Objects.Add(typeof(T), service); // I can even store a null, to define that nothing exists
            // Throws InvalidCastException when the service is not assignable to T, but only after
            // it has already been stored.
            return ((T)service);
        }
    }
}
