using System;
using System.Linq;
using ElvoTor.Actions;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.CLIQApi.Types;
using ElvoTor.DataModel;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Services.Interfaces;
using Xunit;

namespace ElvoTor.Tests.Jobs.Keys
{
    [Collection("ServiceLocator")] // the program's service registry is shared and not thread-safe
    public class CKeyMemorySizeTests
    {
        [Fact]
        public void ACKeysStoredMemorySizeFollowsTheListSizeReadFromTheKey()
        {
            var information = new Fake<ICLIQAPIInformation>();
            var api = new Fake<ICLIQAPI>();
            api.On["get_Information"] = a => information.Object;
            var cKeys = new Fake<ICKeysService>();
            var log = new Fake<ILogManager>();
            var cKey = new CKey { ID = 2, TotalMemorySize = 300 };
            using (var services = new Registered())
            {
                services.Add<ICLIQAPI>(api.Object);
                services.Add<ICKeysService>(cKeys.Object);
                services.Add<ILogManager>(log.Object);
                var actions = new CKeyActions();

                information.On["ReadCKeyListSizes"] = a => new CLIQAPIReadCKeyListSizes { LOALMaxSize = 300, LOTMaxSize = 500 };
                actions.UpdateCKeyTotalMemorySizeIfNeeded(CLIQAPIPDPort.Key, cKey);
                Assert.Empty(cKeys.Calls); // unchanged: nothing written

                information.On["ReadCKeyListSizes"] = a => new CLIQAPIReadCKeyListSizes { LOALMaxSize = 1000 };
                actions.UpdateCKeyTotalMemorySizeIfNeeded(CLIQAPIPDPort.Key, cKey);
                Assert.Equal(1000, cKey.TotalMemorySize);
                Assert.Equal(new[] { "UpdateCKey" }, cKeys.Calls.Select(c => c.MethodName));

                information.On["ReadCKeyListSizes"] = a => throw new TimeoutException();
                actions.UpdateCKeyTotalMemorySizeIfNeeded(CLIQAPIPDPort.Key, cKey); // a failed read is only logged
                Assert.Equal(1000, cKey.TotalMemorySize);
                Assert.Equal(new[] { "LogException" }, log.Calls.Select(c => c.MethodName));
            }
        }
    }
}
