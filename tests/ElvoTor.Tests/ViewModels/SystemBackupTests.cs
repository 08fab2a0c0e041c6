using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using ElvoTor.Actions;
using ElvoTor.Actions.Interfaces;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.FileFormats.XML;
using ElvoTor.Managers.FileDialogs.Interfaces;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Managers.Locations.Interfaces;
using ElvoTor.Managers.MessageDialogs.Interfaces;
using ElvoTor.Managers.Parameters.Interfaces;
using ElvoTor.Parameters.Export;
using ElvoTor.Services.Interfaces;
using ElvoTor.Tests.Jobs.Data;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.MigrateImportRestore;
using Xunit;

namespace ElvoTor.Tests.ViewModels
{
    // The system backup command's full backup, as it calls the backup actions: it needs the system
    // C-Key authenticated with its PIN, then a file the user picks in the backup folder; declining
    // either ends it with no file written and nothing reported. Its export writes the current
    // system as the XML file the import reads.
    [Collection("ServiceLocator")] // the program's service registry is shared and not thread-safe
    public class SystemBackupTests
    {
        [Fact]
        public void AFullBackupNeedsTheSystemCKeyThenAFileAndStopsQuietlyWithoutEither()
        {
            using (var services = new Registered())
            {
                var folders = new Folders();
                services.Add<ILocationManager>(folders);
                var authentication = services.Fake<IAuthenticationActions>();
                var files = services.Fake<IFileDialogManager>();
                var dialogs = services.Fake<IMessageDialogManager>();
                services.Fake<ILanguageManager>();

                new BackupActions().DoFullDatabaseBackup();
                Assert.Equal(new object[] { CLIQAPIPDPort.SystemKey, true }, authentication.Calls.Single().Args);
                Assert.Empty(files.Calls);

                authentication.Answer = call => CLIQAPICKeyAuthenticationResult.Authenticated;
                new BackupActions().DoFullDatabaseBackup();
                Assert.Equal(folders.Path, Path.GetDirectoryName((string)files.Calls.Single(c => c.MethodName == nameof(IFileDialogManager.ShowSaveFMBDialog)).Args[0]));
                Assert.Empty(dialogs.Calls);
                Assert.Empty(Directory.GetFiles(folders.Path));
            }
        }

        [Fact]
        public void TheExportWritesTheCurrentSystemAsTheXMLTheImportReads()
        {
            var folders = new Folders();
            SystemData system = ProgramContext.Current.System.CurrentSystem;
            using (var services = new Registered())
            {
                // Every service the export reads holds nothing but what is given below.
                Empty<ICKeysService>(services); Empty<IKeyGroupsService>(services); Empty<IMechanicalKeysService>(services); Empty<ICylindersService>(services);
                Empty<IElectronicKeysService>(services); Empty<IRemotePDsService>(services); Empty<IVisitorsService>(services); Empty<ICLIQCylinderGroupsTransceiver>(services);
                Empty<IKeyLinesService>(services).On["GetKeyLinesBySystem"] = a => new ObservableCollection<KeyLine> { new KeyLine { IDExternal = "31", Name = "Main line", Marking = "ML" } };
                Empty<IEmployeesService>(services).On["GetEmployeesBySystem"] = a => new ObservableCollection<Person> { new Person { ID = 5, FirstName = "Ada", LastName = "Berg", Email = "ada@example.org" } };
                services.Add<ILocationManager>(folders);
                services.Fake<IConfigurationService>().Answer = call => new Configuration();
                services.Fake<ICLIQSecInfoTransceiver>().Answer = call => "0052FF";
                var progress = services.Fake<IProgressViewActions>();
                progress.On["ShowProgressView"] = a => { ((Action)a[4])(); return null; };
                ExportSystemResultParameter result = null;
                var parameters = services.Fake<IParameterManager>();
                parameters.On["AddParameter"] = a => result = (ExportSystemResultParameter)a[0];
                parameters.On["ExistsParameter"] = a => result != null;
                parameters.On["GetParameter"] = a => result;
                string path = Path.Combine(folders.Path, "S-7.xml");
                var files = services.Fake<IFileDialogManager>();
                files.Answer = call => path;
                services.Fake<IMessageDialogManager>();
                services.Fake<ILanguageManager>();
                ProgramContext.Current.System.CurrentSystem = new SystemData { ID = 7, SystemNumber = "S-7" };
                try
                {
                    Assert.True(new SystemsActions().ExportSystem());
                    Assert.Equal(new object[] { "S-7.xml" }, files.Calls.Single().Args);

                    var read = new XMLImporter().ParseFile(path, XMLImportMode.FirstImport).Data;
                    Assert.Equal(new object[] { "S-7", "0052FF", true }, new object[] { read.MKSInfo.MKSName, read.MKSInfo.SecurityDatabase, read.MKSInfo.RemoteEnabled });
                    Assert.Equal(new[] { "31", "Main line", "ML" }, new[] { read.KeyCuttings.Single().ID, read.KeyCuttings.Single().Name, read.KeyCuttings.Single().Marking });
                    Assert.Equal(new[] { "5", "Ada", "Berg", "ada@example.org" }, new[] { read.Employees.Single().ID, read.Employees.Single().FirstName, read.Employees.Single().Surname, read.Employees.Single().Email });
                }
                finally
                {
                    ProgramContext.Current.System.CurrentSystem = system;
                }
            }
        }

        private static Fake<T> Empty<T>(Registered services) where T : class
        {
            var fake = services.Fake<T>();
            fake.Answer = call => ((MethodInfo)call.MethodBase).ReturnType is Type type && type.IsGenericType
                && type.GetGenericTypeDefinition() == typeof(ObservableCollection<>) ? Activator.CreateInstance(type) : null;
            return fake;
        }
    }
}
