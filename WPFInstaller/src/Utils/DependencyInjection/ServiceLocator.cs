/*
 * Keeps one process-wide registry that maps a type key to a service object, reached through the
 * Current singleton. RegisterService adds at most one entry per key, and GetService looks entries
 * up. Dispose disposes every registered IDisposable and empties the registry, so services can be
 * registered again afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WPFInstaller.CustomExceptions.ServiceLocator;

namespace WPFInstaller.Utils.DependencyInjection
{
    public class ServiceLocator : IDisposable
    {
        /// <summary>
        /// Static, so every ServiceLocator instance shares this registry, not only Current.
        /// </summary>
        private static readonly Dictionary<Type, object> _registeredServices;
        private static readonly ServiceLocator _currentInstance;

        static ServiceLocator()
        {
            _registeredServices = new Dictionary<Type, object>();
            _currentInstance = new ServiceLocator();
        }

        public void Dispose()
        {
            List<object> registeredServicesList = _registeredServices.Values.ToList();
            int count = registeredServicesList.Count;

            for (int i = 0; i < count; i++)
            {
                if (registeredServicesList[i] is IDisposable)
                {
                    ((IDisposable)registeredServicesList[i]).Dispose();
                }

                registeredServicesList[i] = null;
            }

            _registeredServices.Clear();
        }

        public static ServiceLocator Current
        {
            get { return _currentInstance; }
        }

        public T GetService<T>()
        {
            if (_registeredServices.TryGetValue(typeof(T), out object service))
            {
                return (T)service;
            }

            // An unregistered type yields default(T), which is null for reference types, instead
            // of throwing.
            return default(T);
        }

        public T RegisterService<T>(object service)
        {
            if (_registeredServices.TryGetValue(typeof(T), out object existedService))
            {
                throw new ServiceLocatorServiceAlreadyRegisteredException(typeof(T));
            }

            // The key is T, not the service's runtime type, so a class registered under an
            // interface is found only by asking for that interface.
            _registeredServices.Add(typeof(T), service);
            return (T)service;
        }
    }
}
