using System.Linq;
using ElvoTor.Actions;
using ElvoTor.Actions.Interfaces;
using ElvoTor.DataModel;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.CKeys;
using ElvoTor.Types.HandOutIn;
using ElvoTor.Types.User;
using Xunit;

namespace ElvoTor.Tests.ViewModels
{
    // The hand-out page's confirmation, through the actions it calls (its view model holds WPF
    // types, which Mono can't load; so does the program's context, which the other keys'
    // hand-outs and every hand-in read, so a C-Key's hand-out and an edited hand-out are taken).
    [Collection("ServiceLocator")] // the program's service registry is shared and not thread-safe
    public class HandOutInScreensTests
    {
        [Fact]
        public void ACKeyHandedOutToAnEmployeeGoesToItsUserAndAnEditedHandOutIsStored()
        {
            using (var services = PersonAndKeyScreensTests.Services(out var dialogs, out _))
            {
                services.Fake<ISystemCountersService>().On["GetNextIDHandOut"] = a => 21;
                var cKey = new CKey { IDSystem = 1, ID = 6, Status = CKeyStatus.InStock };
                services.Fake<ICKeysService>().On["GetCKeyByID"] = a => cKey;
                var user = new User { IDSystem = 1, ID = 4, IDEmployee = 3, Status = UserStatus.Active };
                services.Fake<IUsersService>().On["GetUserByID"] = a => user;
                services.Fake<IEmployeesService>().Answer = c => new Person { IDSystem = 1, ID = 3, IDUser = 4 };
                services.Fake<ISystemsService>().Answer = c => new SystemData { ID = 1 };
                services.Fake<IConfigurationService>().Answer = c => new ElvoTor.CLIQ.CLIQObjects.AACode();
                services.Fake<IMechanicalKeysService>().Answer = c => new MechanicalKey { IDSystem = 1, ID = 9 };
                services.Fake<ElvoTor.Managers.Parameters.Interfaces.IParameterManager>();
                var rights = services.Fake<IUserActions>();
                services.Fake<IKeyListLockchartService>();
                services.Fake<IKeyListService>();
                services.Fake<IOverdueKeysNotificationsActions>();
                var handOuts = services.Fake<IHandOutsService>();
                var handOut = new HandOut { IDSystem = 1, KeyType = HandOutKeyType.CKey, IDKey = 6, PersonType = HandOutPersonType.Employee, IDPerson = 3 };

                Assert.True(new HandOutActions().HandOutCKey(handOut));
                Assert.Same(handOut, handOuts.Calls.Single(c => c.MethodName == "CreateHandOut").Args[0]);
                Assert.Equal(new[] { 21, 4 }, new[] { handOut.ID, handOut.IDUser });
                Assert.Equal(new object[] { CKeyStatus.HandedOut, 4, 21, 6 }, new object[] { cKey.Status, cKey.IDUser, cKey.IDHandOut, user.IDCKey });
                Assert.Equal("ShowSetUserRights", rights.Calls.Single().MethodName);

                handOut.KeyType = HandOutKeyType.MechanicalKey;
                Assert.True(new HandOutActions().EditHandOutMechanicalKey(handOut));
                Assert.Same(handOut, handOuts.Calls.Single(c => c.MethodName == "UpdateHandOut").Args[0]);
                Assert.DoesNotContain(dialogs.Calls, c => c.MethodName == "ShowError");
            }
        }
    }
}
