using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using ElvoTor.Actions;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Managers.Locations.Interfaces;
using ElvoTor.Managers.Messages.Interfaces;
using ElvoTor.RemoteController.DataModel;
using ElvoTor.RestUtils;
using ElvoTor.Services.Interfaces;
using Xunit;

namespace ElvoTor.Tests.RemoteController
{
    [Collection("ServiceLocator")] // the program's service registry is shared and not thread-safe
    public class RemoteUpdatedKeysTests
    {
        [Fact]
        public async Task AKeyInTheControllerHistoryThatIsNotStoredHereLeavesTheOtherKeysUpdated()
        {
            var known = new ElectronicKey { IDSystem = 2, ID = 15, CLIQGroup = 3, CLIQUID = 30 };
            var at = new DateTime(2026, 12, 1, 10, 0, 0);

            SystemData system = ProgramContext.Current.System.CurrentSystem;
            using (var services = new Registered())
            {
                services.Fake<ILanguageManager>();
                services.Fake<IMessageManager>();
                services.Fake<ILocationManager>();
                services.Fake<IConfigurationService>().On["get_Configuration"] = args => new Configuration();
                var keys = services.Fake<IElectronicKeysService>();
                keys.On["GetElectronicKeyByCLIQOIdentity"] = args => (int)args[1] == 3 && (int)args[2] == 30 ? known : null;
                services.Fake<IControllersService>().On["GetRemoteUpdatedKeys"] = args => Task.FromResult(new RestResult<List<KeyRemoteUpdatedInformation>>(HttpStatusCode.OK,
                    new List<KeyRemoteUpdatedInformation> { new KeyRemoteUpdatedInformation { Group = 9, UID = 90, UpdatedDateTime = at },
                        new KeyRemoteUpdatedInformation { Group = 3, UID = 30, UpdatedDateTime = at } }));
                services.Undo(() => ProgramContext.Current.System.CurrentSystem = system);
                ProgramContext.Current.System.CurrentSystem = new SystemData { ID = 2, SystemNumber = "S-2" };
                await new ControllerActions().GetRevalidatedAccessTokenKeysInformation();

                Assert.Equal(at, known.LastRemoteUpdate);
                Assert.Same(known, keys.Calls.Single(c => c.MethodName == "UpdateElectronicKey").Args[0]);
            }
        }
    }
}
