using System.Collections.ObjectModel;
using ElvoTor.Actions;
using ElvoTor.Actions.Interfaces;
using ElvoTor.CLIQApi.Types;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.Keys;
using Xunit;

namespace ElvoTor.Tests.ViewModels
{
    // The electronic key context menu's removal of a dynamic key's accesses, through the key
    // actions it calls: the key inserted in the programming device loses its list only after the
    // C-Key's indirect authentication.
    [Collection("ServiceLocator")] // the program's service registry and context are shared and not thread-safe
    public class ElectronicKeyContextMenuTests
    {
        // A cancelled authentication leaves the key's list as it was, so its stored accesses and
        // events stay as they were too.
        [Fact]
        public void ACancelledAuthenticationLeavesTheDynamicKeysStoredAccessesAsTheKeyHasThem()
        {
            using (var services = PersonAndKeyScreensTests.Services(out _, out _))
            {
                var key = new ElectronicKey { IDSystem = 1, ID = 6, DeviceType = KeyDeviceType.DynamicKey };
                var accesses = new Accesses();
                accesses.SetAccess(4, new AccessTypes(AccessType.ON_OFF, AccessType.OFF_OFF));
                var accessesService = services.Fake<IAccessesService>();
                accessesService.On["GetAccessesByID"] = a => accesses;
                services.Fake<ICylindersService>().On["GetCylindersBySystem"] = a => new ObservableCollection<Cylinder> { new Cylinder { IDSystem = 1, ID = 2, Type = CylinderType.EM, AccessesIndex = 4 } };
                services.Fake<ICLIQAPIActions>().On["CheckIfElectronicKeyInserted"] = a => true;
                services.Fake<IFirmwareActions>();
                services.Fake<IDynamicKeyJobsService>();
                var events = services.Fake<IEventActions>();
                services.Fake<IAuthenticationActions>().On["AuthenticateIndirect"] = a => CLIQAPIIndirectAuthenticationResult.CKeyNotAuthenticated;

                new ElectronicKeyActions().RemoveDynamicAccesses(key);
                Assert.Equal(AccessType.ON_OFF, accesses.GetAccessA(4));
                Assert.DoesNotContain(accessesService.Calls, c => c.MethodName == nameof(IAccessesService.UpdateAccesses));
                Assert.Empty(events.Calls);
            }
        }
    }
}
