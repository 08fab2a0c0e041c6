using ElvoTor.Actions.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.DataModel;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.ElectronicKeys;
using ElvoTor.Managers.BackwardsStorage;
using ElvoTor.Managers.BackwardsStorage.DataModel;
using ElvoTor.Managers.BackwardsStorage.Types;
using ElvoTor.Managers.Database.Interfaces;
using Xunit;

namespace ElvoTor.Tests.Managers
{
    [Collection("ServiceLocator")] // the program's service registry is shared and not thread-safe
    public class BackwardsStorageManagerTests
    {
        [Fact]
        public void AStoredImportKeepsEveryKeyOfAFileWithoutTimeWindows()
        {
            // A file older than 1.5 leaves the keys' time windows unset.
            var data = new SGUFIImportedData();
            data.ElectronicKeys.Add(new SGUFISectionElectronicKeys_1_21 { KeyName = "K1" });
            data.ElectronicKeys.Add(new SGUFISectionElectronicKeys_1_21 { KeyName = "K2" });

            byte[] stored = null;
            using (var services = new Registered())
            {
                services.Fake<IProgressViewActions>();
                var command = new Fake<IDatabaseCommand>();
                command.Answer = call =>
                {
                    if (call.MethodName == "AddParameter" && (string)call.Args[0] == "@DocumentData") stored = (byte[])call.Args[2];
                    if (call.MethodName.StartsWith("Add")) return command.Object;
                    return call.MethodName == "Execute" ? (object)1 : null;
                };
                var connection = new Fake<IDatabaseConnection>();
                connection.On["CreateCommand"] = a => command.Object;
                services.Fake<IDatabaseManager>().On["GenerateDatabaseConnection"] = a => connection.Object;

                new BackwardsStorageManager().CreateDocumentInDatabase(1, BackwardsStorageDocumentType.ELS, data);
            }

            var document = new BackwardsStorageDocument(1, BackwardsStorageDocumentType.ELS, stored, BackwardsStorageDocumentType.None, null);
            Assert.Equal(new[] { "K1", "K2" }, document.GetItemsField("ElectronicKeys.KeyName"));
        }
    }
}
