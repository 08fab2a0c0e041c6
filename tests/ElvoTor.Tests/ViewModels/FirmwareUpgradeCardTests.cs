using System.Linq;
using System.Transactions;
using ElvoTor.Actions.Interfaces;
using ElvoTor.CLIQApi.CLIQAPICommands;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Parts;
using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.CLIQApi.Parts.DataModel.Entities;
using ElvoTor.CLIQApi.Types;
using ElvoTor.DataModel;
using ElvoTor.DataModel.CylinderFirmwareUpgrade;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Services.Interfaces;
using ElvoTor.Tests.CLIQ;
using ElvoTor.Utils.DependencyInjection;
using Xunit;

namespace ElvoTor.Tests.ViewModels
{
    // The firmware upgrade card's second run with a C-Key that has been to the cylinders: the
    // results it carries are read until the C-Key has no more, and make one upgrade session of the
    // C-Key with an item a cylinder, whose new version is stored; the C-Key leaves upgrade mode.
    [Collection("ServiceLocator")] // the program's service registry is shared and not thread-safe
    public class FirmwareUpgradeCardTests
    {
        [Fact]
        public void ReadingTheResultsMakesASessionOfTheCKeyWithItsCylindersNewVersions()
        {
            var device = Device.OnThePort();
            var settings = ServiceLocator.Current.GetService<ICLIQAPISettings>();
            var method = settings.EncryptionMethod;
            settings.EncryptionMethod = CLIQAPIEncryptionMethod.None;
            using (var services = new Registered())
            {
                try
                {
                    // One result: cylinder group 2, UID 1, running firmware 12.3 stamp 5.
                    device.Answer = q => q.CMD != 84 ? new CLIQAPIResponseCommand { DTA = new byte[0] }
                        : q.DTA[0] == 1 ? new CLIQAPIResponseCommand { DTA = new byte[] { 2, 0, 1, 0, 0, 0, 1, 0x06, 12, 3, 5, 0 } }
                        : new CLIQAPIResponseCommand { ACK = CLIQAPIResponseACK.InvalidIndex, DTA = new byte[0] };
                    services.Fake<ICLIQAPISystems>().Answer = call => new CLIQAPISystemInformation();
                    services.Fake<IDatabaseManager>().Answer = call => new TransactionScope();
                    var cKeyActions = services.Fake<ICKeyActions>();
                    cKeyActions.Answer = call => true;
                    services.Fake<ISystemCountersService>().On["GetNextIDCylinderFirmwareUpgradeSession"] = a => 4;
                    var cylinder = new Cylinder { IDSystem = 1, ID = 8 };
                    var cylinders = services.Fake<ICylindersService>();
                    cylinders.On["GetCylinderByCLIQIdentity"] = a => (int)a[1] == 2 && (int)a[2] == 1 ? cylinder : null;
                    var sessions = services.Fake<ICylinderFirmwareUpgradeSessionsService>();
                    var items = services.Fake<ICylinderFirmwareUpgradeSessionItemsService>();
                    var cKey = new CKey { IDSystem = 1, ID = 3, UpgradeCylinderFirmwaresMode = true };

                    new CLIQAPIFirmwareUpgrade().ReadResultsIndirectFirmwareUpgrade(CLIQAPIPDPort.Key, cKey);

                    var session = (CylinderFirmwareUpgradeSession)sessions.Calls.Single().Args[0];
                    Assert.Equal((1, 4, 3), (session.IDSystem, session.ID, session.IDCKey));
                    var item = (CylinderFirmwareUpgradeSessionItem)items.Calls.Single().Args[0];
                    Assert.Equal((4, 8, CylinderFirmwareUpgradeActiveFirmware.Firmware), (item.IDSession, item.IDCylinder, item.ActiveFirmware));
                    Assert.Equal((12, 3, 5), (cylinder.FirmwareVersionA.Major, cylinder.FirmwareVersionA.Minor, cylinder.FirmwareVersionA.Stamp));
                    Assert.Same(cylinder, cylinders.Calls.Single(c => c.MethodName == nameof(ICylindersService.UpdateCylinder)).Args[0]);
                    Assert.Equal(new object[] { cKey, false }, cKeyActions.Calls.Single(c => c.MethodName == nameof(ICKeyActions.SetCKeyFirmwareUpgradeMode)).Args);
                }
                finally
                {
                    settings.EncryptionMethod = method;
                }
            }
        }
    }
}
