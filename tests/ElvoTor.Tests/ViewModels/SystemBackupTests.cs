using System.IO;
using System.Linq;
using ElvoTor.Actions;
using ElvoTor.Actions.Interfaces;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Managers.FileDialogs.Interfaces;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Managers.Locations.Interfaces;
using ElvoTor.Managers.MessageDialogs.Interfaces;
using ElvoTor.Tests.Jobs.Data;
using Xunit;

namespace ElvoTor.Tests.ViewModels
{
    // The system backup command's full backup, as it calls the backup actions: it needs the system
    // C-Key authenticated with its PIN, then a file the user picks in the backup folder; declining
    // either ends it with no file written and nothing reported.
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
    }
}
