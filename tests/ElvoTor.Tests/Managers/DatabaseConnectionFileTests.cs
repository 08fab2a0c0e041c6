extern alias Installer;
using System;
using System.IO;
using ElvoTor.Managers.Database.DataModel;
using ElvoTor.Managers.Database.SQLServer;
using ElvoTor.Managers.Locations.Interfaces;
using Xunit;

namespace ElvoTor.Tests.Managers
{
    public class DatabaseConnectionFileTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "ElvoTorTests" + Guid.NewGuid().ToString("N"));

        public DatabaseConnectionFileTests() { Directory.CreateDirectory(folder); }
        public void Dispose() { Directory.Delete(folder, true); }

        // Every location is the test's own folder.
        private class Locations : ILocationManager
        {
            private readonly string f;
            public Locations(string folder) { f = folder; }
            public string GetExeLocation() => f; public string GetUsersApplicationDataLocation() => f; public string GetRemoteCertificatesLocation() => f;
            public string GetLogsLocation() => f; public string GetLanguagesLocation() => f; public string GetTemporaryLocation() => f;
            public string GetLicenseLocation() => f; public string Get3rdPartyLicensesLocation() => f; public string GetAACompanyLogosLocation() => f;
            public string GetRecommendationsLocation() => f; public string GetHelpLocation() => f; public string GetMyDocumentsLocation() => f;
            public string GetBackupLocation() => f; public string GetAutomaticBackupLocation() => f; public string GetDefaultHandOutInTemplatesLocation() => f;
            public string GetPersonTemplatesLocation() => f; public string GetControllerSoftwareLocation(bool create) => f; public string GetControllerOSLocation(bool create) => f;
        }

        [Fact]
        public void DatabaseConnectionIsSavedEncryptedAndLoadedBackWhileADamagedFileLoadsNothing()
        {
            var file = new DatabaseConnectionFile(new Locations(folder));
            Assert.False(file.ExistsDatabaseConnectionFile());

            file.GenerateDatabaseConnectionFile(new DatabaseConnectionInformation(@"SRV\SQLEXPRESS", "Locks", "sa", "Päss word", "1433"));

            Assert.True(file.ExistsDatabaseConnectionFile());
            Assert.DoesNotContain("SQLEXPRESS", File.ReadAllText(Path.Combine(folder, "DBConnection.xml")));
            var loaded = file.LoadDatabaseConnectionFile();
            Assert.Equal(@"SRV\SQLEXPRESS", loaded.ServerName.GetData());
            Assert.Equal("Locks", loaded.DatabaseName.GetData());
            Assert.Equal("sa", loaded.Username.GetData());
            Assert.Equal("Päss word", loaded.Password.GetData());
            Assert.Equal("1433", loaded.Port.GetData());

            File.WriteAllText(Path.Combine(folder, "DBConnection.xml"), "<DatabaseConnectionFileData><ServerName>AAA</ServerName>");
            Assert.Null(file.LoadDatabaseConnectionFile());
        }

        // A connection string that is no list of key=value pairs tests as not connected, in the
        // program and in the setup.
        [Fact]
        public void AMalformedConnectionStringTestsAsNotConnected()
        {
            Assert.False(SQLServerManager.TestConnection("Server"));
            Assert.False(Installer::WPFInstaller.Managers.Installation.SQLServerManager.TestConnection("Server"));
        }
    }
}
