using ElvoTor.CLIQApi.Types;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Transceivers.DatabaseTransceivers;
using Xunit;

namespace ElvoTor.Tests.Database
{
    [Collection("ServiceLocator")]
    public class CLIQAPIListsTests
    {
        [Fact]
        public void TheAESListsOfASystemWithoutRecordsComeBackEmpty()
        {
            using (var services = new Registered())
            {
                // Every query finds no row.
                var rows = new Fake<IDatabaseRows>();
                var command = new Fake<IDatabaseCommand>();
                command.Answer = call => call.MethodName == "ExecuteQuery" ? rows.Object : call.MethodName.StartsWith("Add") ? command.Object : null;
                var connection = new Fake<IDatabaseConnection>();
                connection.On["CreateCommand"] = a => command.Object;
                services.Fake<IDatabaseManager>().On["GenerateDatabaseConnection"] = a => connection.Object;
                var aes = new CLIQAPITransceiver();

                Assert.Empty(aes.GetGroupsBySystem(1));
                Assert.Empty(aes.GetGroupsByFCode(1, CLIQAPIFCode.Level3CKey));
                Assert.Empty(aes.GetSystemKeysBySystem(1));
                Assert.Empty(aes.GetRandomModifiersBySystem(1));
                Assert.Empty(aes.GetCryptoKeysBySystem(1));
            }
        }
    }
}
