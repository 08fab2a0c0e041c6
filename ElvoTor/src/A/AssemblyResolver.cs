/*
 * Lets the application load an assembly and its manifest resources from a resource embedded in the
 * executing assembly. The static constructor hooks resolve handlers on the current application
 * domain and then loads an assembly by the resource name. Calling EnsureInitialized is enough to
 * make that constructor run. OnAssemblyResolve answers any request whose name starts with the
 * resource name: it reads the manifest resource of that name, passes it through a helper to get
 * bytes, and loads them. OnResourceResolve then serves manifest resource requests from the loaded
 * assembly.
 */
using System;
using System.Reflection;

namespace A
{
    internal sealed class AssemblyResolver
    {
        private static readonly Assembly embeddedAssembly;

        static AssemblyResolver() // static constructor
        {
            AppDomain.CurrentDomain.ResourceResolve += OnResourceResolve;
            AppDomain.CurrentDomain.AssemblyResolve += OnAssemblyResolve;
            var executingAssembly = Assembly.GetExecutingAssembly();
            var resourceName = GetResourceName(executingAssembly);

            // The handlers are hooked first, so this load by name can be answered by
            // OnAssemblyResolve.
            embeddedAssembly = Assembly.Load(resourceName);
        }

        public AssemblyResolver()
        {
        }

        internal static void EnsureInitialized() { } // method used to ensure the static constructor has run

        private static Assembly OnAssemblyResolve(object sender, ResolveEventArgs args) //called for resolving an assembly
        {
            var executingAssembly = Assembly.GetExecutingAssembly();
            var resourceName = GetResourceName(executingAssembly);

            if (args.Name.StartsWith(resourceName))
            {
                var resourceStream = executingAssembly.GetManifestResourceStream(resourceName);
                var assemblyBytes = c7da24944c2670c7bb43055f80a3144d7.cc2de600f5725ead6d3462546d088cbcb(97L, resourceStream);
                var loadedAssembly = Assembly.Load(assemblyBytes);
                return loadedAssembly;
            }

            return null;
        }

        private static string GetResourceName(Assembly assembly)
        {
            string assemblyName = assembly.FullName;
            var commaIndex = assemblyName.IndexOf(',');
            if (commaIndex >= 0)
                assemblyName = assemblyName.Substring(0, commaIndex);
            return assemblyName + '&';
        }

        /// <summary>
        /// Returns the embedded assembly only when it lists a resource with exactly the requested
        /// name; otherwise returns null, including when no assembly was loaded.
        /// </summary>
        private static Assembly OnResourceResolve(object sender, ResolveEventArgs args)  //called for resolving a manifest resource
        {
            if (embeddedAssembly != null)
            {
                foreach (string resourceName in embeddedAssembly.GetManifestResourceNames())
                    if (resourceName == args.Name)
                        return embeddedAssembly;
                return null;
            }
            return embeddedAssembly;
        }
    }
}
