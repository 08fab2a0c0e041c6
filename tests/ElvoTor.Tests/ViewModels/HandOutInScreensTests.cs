using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using ElvoTor.Actions;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.Managers.MessageDialogs.Interfaces;
using ElvoTor.Managers.Parameters.Interfaces;
using ElvoTor.Parameters.HandOutIn;
using ElvoTor.Parameters.KeyBrokenLost;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.CKeys;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.HandOutIn;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Schedules;
using ElvoTor.Types.User;
using Xunit;

namespace ElvoTor.Tests.ViewModels
{
    // The hand-out and hand-in pages' confirmations, through the actions they call as they call
    // them (their view models hold WPF types, which Mono can't load).
    [Collection("ServiceLocator")] // the program's service registry, context and finders are shared and not thread-safe
    public class HandOutInScreensTests
    {
        // What a key's hand-out and hand-in reach besides the key's own service: the counters
        // (hand-out 21, hand-in 30), the hand-outs (hand-out 21 read back), the holder (employee
        // 3, user 4), the system and configuration the log reads, the status events and the key
        // lists.
        private static Registered KeyServices(out Fake<IMessageDialogManager> dialogs, out Fake<IHandOutsService> handOuts, out Fake<IEventActions> events, out Fake<IKeyListService> keyList)
        {
            var services = PersonAndKeyScreensTests.Services(out dialogs, out _);
            var counters = services.Fake<ISystemCountersService>();
            counters.On["GetNextIDHandOut"] = a => 21;
            counters.On["GetNextIDHandIn"] = a => 30;
            handOuts = services.Fake<IHandOutsService>();
            var created = handOuts;
            handOuts.On["GetHandOutByID"] = a => created.Calls.First().Args[0];
            services.Fake<IHandInsService>();
            services.Fake<IEmployeesService>().Answer = c => new Person { IDSystem = 1, ID = 3, IDUser = 4 };
            services.Fake<ISystemsService>().Answer = c => new SystemData { ID = 1 };
            services.Fake<IConfigurationService>().Answer = c => new ElvoTor.CLIQ.CLIQObjects.AACode();
            events = services.Fake<IEventActions>();
            services.Fake<IOverdueKeysNotificationsActions>();
            services.Fake<IKeyListLockchartService>();
            keyList = services.Fake<IKeyListService>();
            return services;
        }

        // The hand-in page's hand-in: its hand-out is read back by its ID in the open system.
        private static HandIn HandInOf(HandOut handOut) => new HandIn { IDSystem = ProgramContext.Current.System.CurrentSystem.ID, IDHandOut = handOut.ID, HandInText = "Back" };

        [Fact]
        public void AMechanicalKeyHandedOutGoesToItsHolderAndHandedInComesBackToStock()
        {
            using (var services = KeyServices(out var dialogs, out var handOuts, out var events, out var keyList))
            {
                var key = new MechanicalKey { IDSystem = 1, ID = 6, Status = KeyStatus.InStock };
                var keys = services.Fake<IMechanicalKeysService>();
                keys.On["GetMechanicalKeyByID"] = a => key;
                var handOut = new HandOut { IDSystem = 1, KeyType = HandOutKeyType.MechanicalKey, IDKey = 6, PersonType = HandOutPersonType.Employee, IDPerson = 3 };

                Assert.True(new HandOutActions().HandOutMechanicalKey(handOut));
                Assert.Same(handOut, handOuts.Calls[0].Args[0]);
                Assert.Equal(new object[] { KeyStatus.HandedOut, 3, 21 }, new object[] { key.Status, key.IDKeyHolder, key.IDHandOut });

                Assert.True(new HandInActions().HandInMechanicalKey(HandInOf(handOut), false));
                Assert.Equal(new object[] { KeyStatus.InStock, 0, 30, 30 }, new object[] { key.Status, key.IDKeyHolder, key.IDHandIn, handOut.IDHandIn });
                Assert.Same(handOut, handOuts.Calls.Single(c => c.MethodName == "UpdateHandOut").Args[0]);
                Assert.Equal(2, keys.Calls.Count(c => c.MethodName == "UpdateMechanicalKey"));
                Assert.Equal(2, events.Calls.Count(c => c.MethodName == "GenerateMechanicalKeyStatusChangeEvent"));
                Assert.Equal(2, keyList.Calls.Count);
                Assert.DoesNotContain(dialogs.Calls, c => c.MethodName == "ShowError");
            }
        }

        [Fact]
        public void AnElectronicKeyHandedOutKeepsItsValidityAndHandedInWithTheDialogsCleaningLosesItAndItsAccesses()
        {
            using (var services = KeyServices(out var dialogs, out var handOuts, out var events, out var keyList))
            {
                var key = new ElectronicKey { IDSystem = 1, ID = 6, Status = KeyStatus.InStock, ValidityMode = KeyValidityMode.Always, ScheduleMode = KeyScheduleMode.Standard };
                var keys = services.Fake<IElectronicKeysService>();
                keys.On["GetElectronicKeyByID"] = a => key;
                var accesses = new Accesses();
                accesses.SetAccess(4, AccessTypes.Get(AccessType.ON_OFF));
                var accessesService = services.Fake<IAccessesService>();
                accessesService.On["GetAccessesByID"] = a => accesses;
                services.Fake<ICylindersService>().On["GetCylindersBySystem"] = a => new ObservableCollection<Cylinder> { new Cylinder { IDSystem = 1, ID = 2, AccessesIndex = 4 } };
                services.Fake<ICLIQAPIActions>();
                var handOut = new HandOut { IDSystem = 1, KeyType = HandOutKeyType.ElectronicKey, IDKey = 6, PersonType = HandOutPersonType.Employee, IDPerson = 3 };

                Assert.True(new HandOutActions().HandOutElectronicKey(handOut, key.ScheduleMode, key.ScheduleData, key.ValidityMode, key.ValidityFrom, key.ValidityTo, false));
                Assert.Same(handOut, handOuts.Calls[0].Args[0]);
                Assert.Equal(new object[] { KeyStatus.HandedOut, 3, 21, KeyValidityMode.Always }, new object[] { key.Status, key.IDKeyHolder, key.IDHandOut, key.ValidityMode });
                Assert.Same(key, events.Calls.Single().Args[0]);

                // The hand-in page asks in the clean-option dialog first, which answers by parameter.
                var parameters = services.Fake<IParameterManager>();
                parameters.On["ExistsParameter"] = a => true;
                parameters.On["GetParameter"] = a => new SelectHandInCleanOptionParameter(false, false, true);
                services.Fake<ElvoTor.Managers.Views.Interfaces.IViewManager>();
                var handIn = new HandInActions();
                bool clean;
                try { clean = handIn.ShowSelectHandInCleanOption(); }
                catch (System.IO.FileNotFoundException e) when (e.FileName.StartsWith("PresentationFramework")) { clean = handIn.ShowSelectHandInCleanOption(); } // Mono has no WPF: the first view type fails to load once
                Assert.True(handIn.HandInElectronicKey(HandInOf(handOut), clean, false));
                Assert.Equal(new object[] { KeyStatus.InStock, 0, 30, 30, KeyValidityMode.Never }, new object[] { key.Status, key.IDKeyHolder, key.IDHandIn, handOut.IDHandIn, key.ValidityMode });
                Assert.Equal(AccessType.OFF_OFF, accesses.GetAccessA(4));
                Assert.Same(accesses, accessesService.Calls.Single(c => c.MethodName == "UpdateAccesses").Args[0]);
                Assert.Equal(2, keys.Calls.Count(c => c.MethodName == "UpdateElectronicKey"));
                Assert.Equal(2, keyList.Calls.Count);
                Assert.DoesNotContain(dialogs.Calls, c => c.MethodName == "ShowError");
            }
        }

        // The broken-key menu's MarkKeyAsBroken asks in dialogs Mono can't load, then runs its
        // task in the progress view: the task is run here as the progress view runs it.
        [Fact]
        public void AHandedOutKeyMarkedAsBrokenIsHandedInAndStoredBrokenWithoutItsHolder()
        {
            using (var services = KeyServices(out var dialogs, out var handOuts, out _, out _))
            {
                var stored = new ElectronicKey { IDSystem = 1, ID = 6, Status = KeyStatus.HandedOut, IDKeyHolder = 3, IDHandOut = 21 };
                var keys = services.Fake<IElectronicKeysService>();
                keys.On["GetElectronicKeyByID"] = a => stored.CloneEntity();
                keys.On["UpdateElectronicKey"] = a => { stored = (ElectronicKey)a[0]; return null; };
                handOuts.On["GetHandOutByID"] = a => new HandOut { IDSystem = 1, ID = 21, KeyType = HandOutKeyType.ElectronicKey, IDKey = 6, PersonType = HandOutPersonType.Employee, IDPerson = 3 };
                services.Fake<IParameterManager>();
                services.Fake<IProgressViewActions>();
                services.Fake<IStatusChangedActions>();
                services.Add<IHandInActions>(new HandInActions());

                typeof(ElectronicKeyActions).GetMethod("SetElectronicKeyAsBroken", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(new ElectronicKeyActions(), new object[] { stored.CloneEntity(), null, false, false, false, false, new BrokenLostNotesParameter("Cracked"), false });
                Assert.Equal(new object[] { KeyStatus.Broken, 0, 30 }, new object[] { stored.Status, stored.IDKeyHolder, stored.IDHandIn });
                Assert.Equal(30, ((HandOut)handOuts.Calls.Single(c => c.MethodName == "UpdateHandOut").Args[0]).IDHandIn);
                Assert.DoesNotContain(dialogs.Calls, c => c.MethodName == "ShowError");
            }
        }

        [Fact]
        public void ACKeyHandedOutToAnEmployeeGoesToItsUserAndAnEditedHandOutIsStored()
        {
            using (var services = KeyServices(out var dialogs, out var handOuts, out _, out _))
            {
                var cKey = new CKey { IDSystem = 1, ID = 6, Status = CKeyStatus.InStock };
                services.Fake<ICKeysService>().On["GetCKeyByID"] = a => cKey;
                var user = new User { IDSystem = 1, ID = 4, IDEmployee = 3, Status = UserStatus.Active };
                services.Fake<IUsersService>().On["GetUserByID"] = a => user;
                services.Fake<IMechanicalKeysService>().Answer = c => new MechanicalKey { IDSystem = 1, ID = 9 };
                services.Fake<ElvoTor.Managers.Parameters.Interfaces.IParameterManager>();
                var rights = services.Fake<IUserActions>();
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

        // An inserted quartz key whose hand-out is edited to use a schedule and be valid gets the
        // schedule it is edited to, though it had none and was never valid before.
        [Fact]
        public void AnInsertedKeysHandOutEditedToUseAScheduleStoresThatScheduleOnTheKey()
        {
            using (var services = KeyServices(out var dialogs, out _, out _, out _))
            {
                var key = new ElectronicKey { IDSystem = 1, ID = 6, Status = KeyStatus.HandedOut, DeviceType = KeyDeviceType.QuartzKey, ValidityMode = KeyValidityMode.Never };
                services.Fake<IElectronicKeysService>().On["GetElectronicKeyByID"] = a => key;
                services.Fake<ElvoTor.CLIQApi.Interfaces.ICLIQAPI>().On["get_Information"] = a => new Fake<ElvoTor.CLIQApi.Interfaces.ICLIQAPIInformation>
                    { Answer = c => new ElvoTor.CLIQApi.Parts.DataModel.Commands.CLIQAPIReadKeyListSizes() }.Object;
                var handOut = new HandOut { IDSystem = 1, ID = 21, KeyType = HandOutKeyType.ElectronicKey, IDKey = 6, PersonType = HandOutPersonType.Employee, IDPerson = 3, UseSchedule = true };
                var schedule = new ElvoTor.DataModel.SubModel.Schedules.KeyStandardSchedule();

                Assert.True(new HandOutActions().EditHandOutElectronicKey(handOut, KeyScheduleMode.Standard, schedule, KeyValidityMode.Always, null, null, true));
                Assert.Equal(new object[] { KeyScheduleMode.Standard, true, KeyValidityMode.Always }, new object[] { key.ScheduleMode, key.UseSchedule, key.ValidityMode });
                Assert.Same(schedule, key.ScheduleData);
                Assert.DoesNotContain(dialogs.Calls, c => c.MethodName == "ShowError");
            }
        }

        // An inserted key whose hand-out is edited to be revalidated keeps its validity and dates
        // and becomes revalidable, as when it is handed out so.
        [Fact]
        public void AnInsertedKeysHandOutEditedToBeRevalidatedKeepsItsValidityAndBecomesRevalidable()
        {
            using (var services = KeyServices(out var dialogs, out _, out _, out _))
            {
                var from = new System.DateTime(2025, 3, 1);
                var to = new System.DateTime(2025, 9, 1);
                var key = new ElectronicKey { IDSystem = 1, ID = 6, Status = KeyStatus.HandedOut, ValidityMode = KeyValidityMode.FromTo, ValidityFrom = from, ValidityTo = to };
                services.Fake<IElectronicKeysService>().On["GetElectronicKeyByID"] = a => key;
                var handOut = new HandOut { IDSystem = 1, ID = 21, KeyType = HandOutKeyType.ElectronicKey, IDKey = 6, PersonType = HandOutPersonType.Employee, IDPerson = 3 };

                Assert.True(new HandOutActions().EditHandOutElectronicKey(handOut, KeyScheduleMode.Standard, null, KeyValidityMode.Revalidation, null, null, true));
                Assert.Equal(new object[] { KeyValidityMode.FromTo, from, to, true }, new object[] { key.ValidityMode, key.ValidityFrom, key.ValidityTo, key.Revalidable });
                Assert.DoesNotContain(dialogs.Calls, c => c.MethodName == "ShowError");
            }
        }
    }
}
