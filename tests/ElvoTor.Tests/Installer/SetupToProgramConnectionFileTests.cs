extern alias Installer;
using System.IO;
using ElvoTor.Managers.Database.DataModel;
using ElvoTor.Managers.Locations;
using Installer::WPFInstaller.DBConnection;
using Installer::WPFInstaller.Managers.Installation;
using Installer::WPFInstaller.Utils.Installation;
using Xunit;
using SetupConnection = Installer::ElvoTor.Managers.Database.DataModel.DatabaseConnectionInformation;

namespace ElvoTor.Tests.Installer
{
    [Collection("ServiceLocator")] // other tests there use the program's data folder too
    public class SetupToProgramConnectionFileTests
    {
        // The file lives in the shared application data folder; whatever was there before is put back.
        [Fact]
        public void TheProgramReadsTheConnectionTheSetupWrites()
        {
            string file = IOManager.DBConnectionLocation();
            string folder = Path.GetDirectoryName(file);
            bool folderExisted = Directory.Exists(folder);
            byte[] before = File.Exists(file) ? File.ReadAllBytes(file) : null;
            try
            {
                DBConnectionFile.GenerateDBConnectionFile(new SetupConnection(@"PC\SQLEXPRESS", "Locks", "sa", "Päss word", "1433"));
                SQLUtils.ConvertDBConnectionFile(); // an update rewrites the file it finds

                var loaded = new DatabaseConnectionFile(new LocationManager()).LoadDatabaseConnectionFile();
                Assert.Equal(@"PC\SQLEXPRESS", loaded.ServerName.GetData());
                Assert.Equal("Locks", loaded.DatabaseName.GetData());
                Assert.Equal("sa", loaded.Username.GetData());
                Assert.Equal("Päss word", loaded.Password.GetData());
                Assert.Equal("1433", loaded.Port.GetData());
            }
            finally
            {
                if (before != null) File.WriteAllBytes(file, before);
                else if (!folderExisted) Directory.Delete(folder, true);
                else File.Delete(file);
            }
        }
    }
}
