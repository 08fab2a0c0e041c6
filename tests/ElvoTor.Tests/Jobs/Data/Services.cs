using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using ElvoTor.Managers.Locations.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Tests.Jobs.Data
{
    // Puts a service in the program's registry for one test and gives back what stood there
    // before (the registry has no way to take a service out).
    internal sealed class Registered : IDisposable
    {
        private static readonly Dictionary<Type, object> services = (Dictionary<Type, object>)typeof(ServiceLocator)
            .GetField("_eTypes_Objects", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        private readonly List<Tuple<Type, bool, object>> previous = new List<Tuple<Type, bool, object>>();

        public Registered Set<T>(T service)
        {
            previous.Add(Tuple.Create(typeof(T), services.TryGetValue(typeof(T), out object old), old));
            services[typeof(T)] = service;
            return this;
        }

        public void Dispose()
        {
            for (int i = previous.Count - 1; i >= 0; i--)
            {
                if (previous[i].Item2) services[previous[i].Item1] = previous[i].Item3;
                else services.Remove(previous[i].Item1);
            }
        }
    }

    // Every program folder is one new temporary folder.
    internal class Folders : ILocationManager
    {
        public readonly string Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "elvotor-" + Guid.NewGuid().ToString("N"));
        public Folders() { Directory.CreateDirectory(Path); }
        public void Dispose() { }
        public string GetExeLocation() => Path;
        public string GetUsersApplicationDataLocation() => Path;
        public string GetRemoteCertificatesLocation() => Path;
        public string GetLogsLocation() => Path;
        public string GetLanguagesLocation() => Path;
        public string GetTemporaryLocation() => Path;
        public string GetLicenseLocation() => Path;
        public string Get3rdPartyLicensesLocation() => Path;
        public string GetAACompanyLogosLocation() => Path;
        public string GetRecommendationsLocation() => Path;
        public string GetHelpLocation() => Path;
        public string GetMyDocumentsLocation() => Path;
        public string GetBackupLocation() => Path;
        public string GetAutomaticBackupLocation() => Path;
        public string GetDefaultHandOutInTemplatesLocation() => Path;
        public string GetPersonTemplatesLocation() => Path;
        public string GetControllerSoftwareLocation(bool createFolderIfDoesNotExists) => Path;
        public string GetControllerOSLocation(bool createIfDoesNoExist) => Path;
    }
}
