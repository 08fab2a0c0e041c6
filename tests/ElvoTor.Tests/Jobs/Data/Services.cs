using System;
using System.IO;
using ElvoTor.Managers.Locations.Interfaces;

namespace ElvoTor.Tests.Jobs.Data
{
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
