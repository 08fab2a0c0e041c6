using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Transactions;
using ElvoTor.Actions;
using ElvoTor.Actions.Interfaces;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Managers.Locations.Interfaces;
using ElvoTor.Managers.MessageDialogs.Interfaces;
using ElvoTor.Managers.Parameters.Interfaces;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.CLIQ;
using Xunit;

namespace ElvoTor.Tests.Joins
{
    [Collection("ServiceLocator")] // the program's service registry and the program context are shared
    public class DynamicKeyDeltaTests
    {
        // A dynamic key whose firmware takes delta lists gets the cylinders newly granted to it by
        // add commands that carry the count still to come as index and the key's system as system.
        [Fact]
        public void AddCommandsCarryTheCountAsIndexAndTheKeysSystem()
        {
            var granted = new Accesses();
            granted.SetAccess(1, new AccessTypes(AccessType.Plus_ON, AccessType.OFF_OFF));
            granted.SetAccess(2, new AccessTypes(AccessType.Plus_ON, AccessType.OFF_OFF));
            var adds = AddCommands(granted, // each in groups of its own, one of them with a wrong group SID
                new Cylinder { ID = 1, AccessesIndex = 1, ProgrammedModeA = CLIQAPIProgrammingMode.Functional, CLIQGroupA = 3, CLIQUIDA = 7, CLIQGroupB = 13 },
                new Cylinder { ID = 2, AccessesIndex = 2, ProgrammedModeA = CLIQAPIProgrammingMode.Functional, CLIQGroupA = 5, CLIQUIDA = 9, CLIQGroupB = 15, GroupSIDWrong = true });
            Assert.Equal(new[] { "AddCylinderToDeltaLOAL_ShortSID", "AddCylinderToDeltaLOAL" }, adds.Select(c => c.MethodName));
            Assert.All(adds, c => Assert.Equal(new object[] { 1, 4 }, new[] { c.Args[1], c.Args[2] }));
        }

        // A cylinder newly granted on its side B is added under side B's group with side B's UID.
        [Fact]
        public void ASideBCylinderIsAddedUnderItsSideBGroup()
        {
            var granted = new Accesses();
            granted.SetAccess(1, new AccessTypes(AccessType.OFF_OFF, AccessType.Plus_ON));
            var adds = AddCommands(granted,
                new Cylinder { ID = 1, AccessesIndex = 1, ProgrammedModeA = CLIQAPIProgrammingMode.Functional, CLIQGroupA = 3, CLIQUIDA = 7,
                    ProgrammedModeB = CLIQAPIProgrammingMode.Functional, CLIQGroupB = 13, CLIQUIDB = 8 });
            Assert.Equal(13, adds.Single().Args[4]);
            Assert.Equal(new[] { 8 }, (List<int>)adds.Single().Args[5]);
        }

        // Cylinders of several groups whose side B is unused (group 0) each get their add command.
        [Fact]
        public void SingleSideCylindersOfSeveralGroupsAreAllAdded()
        {
            var granted = new Accesses();
            granted.SetAccess(1, new AccessTypes(AccessType.Plus_ON, AccessType.OFF_OFF));
            granted.SetAccess(2, new AccessTypes(AccessType.Plus_ON, AccessType.OFF_OFF));
            var adds = AddCommands(granted,
                new Cylinder { ID = 1, AccessesIndex = 1, ProgrammedModeA = CLIQAPIProgrammingMode.Functional, CLIQGroupA = 3, CLIQUIDA = 7 },
                new Cylinder { ID = 2, AccessesIndex = 2, ProgrammedModeA = CLIQAPIProgrammingMode.Functional, CLIQGroupA = 5, CLIQUIDA = 9 });
            Assert.Equal(new object[] { 5, 3 }, adds.Select(c => c.Args[4]));
        }

        // A key whose add command fails keeps the cylinders granted to it pending, with their jobs,
        // to be written again.
        [Fact]
        public void AFailedWriteLeavesTheGrantedAccessesPending()
        {
            var granted = new Accesses();
            granted.SetAccess(1, new AccessTypes(AccessType.Plus_ON, AccessType.OFF_OFF));
            var accesses = new Fake<ICLIQAPIAccesses>();
            accesses.On["AddCylinderToDeltaLOAL"] = a => throw new InvalidOperationException(); // the key is pulled out
            var jobs = new Fake<IDynamicKeyJobsService>();
            Apply(granted, accesses, services =>
            {
                services.Add(jobs.Object).Fake<IDatabaseManager>().On["GenerateTransactionScope"] = a => new TransactionScope();
                services.Fake<IMessageDialogManager>();
            }, new Cylinder { ID = 1, AccessesIndex = 1, ProgrammedModeA = CLIQAPIProgrammingMode.Functional, CLIQGroupA = 3, CLIQUIDA = 7 });
            Assert.Equal(AccessType.Plus_ON, granted.GetAccessA(1));
            Assert.Empty(jobs.Calls);
        }

        // Applies the accesses to a delta-capable dynamic key of system 4 and gives the add
        // commands sent to it.
        private static List<IMethodCallMessage> AddCommands(Accesses granted, params Cylinder[] cylinders)
        {
            var accesses = new Fake<ICLIQAPIAccesses>();
            Apply(granted, accesses, services => { }, cylinders);
            return accesses.Calls.Where(c => c.MethodName.StartsWith("AddCylinderToDeltaLOAL")).ToList();
        }

        private static void Apply(Accesses granted, Fake<ICLIQAPIAccesses> accesses, Action<Registered> more, params Cylinder[] cylinders)
        {
            var key = new ElectronicKey { ID = 8, IDSystem = 4, FirmwareVersion = new FirmwareVersion(17, 0, 0) };
            var api = new Fake<ICLIQAPI>();
            api.On["get_Accesses"] = a => accesses.Object;
            SystemData system = ProgramContext.Current.System.CurrentSystem;
            using (var services = new Registered())
            {
                services.Add(api.Object).Fake<ICLIQAPIInformation>().On["ReadLOAL"] = a => throw new InvalidOperationException(); // the key's list is empty
                services.Fake<ILocationManager>();
                services.Fake<ILanguageManager>();
                services.Fake<IParameterManager>();
                services.Fake<IConfigurationService>().On["get_Configuration"] = a => new Configuration();
                services.Fake<ICLIQAPIActions>().On["IsSameElementInserted"] = a => SameElementInsertedResult.OK;
                var authentication = services.Fake<IAuthenticationActions>();
                authentication.On["AuthenticateCurrentCKey"] = a => CLIQAPICKeyAuthenticationResult.Authenticated;
                authentication.On["AuthenticateIndirect"] = a => CLIQAPIIndirectAuthenticationResult.Authenticated;
                services.Fake<IFirmwareActions>();
                services.Fake<IEventActions>();
                services.Fake<IElectronicKeysService>();
                services.Fake<IAccessesService>().On["GetAccessesByID"] = a => granted;
                services.Fake<ICylindersService>().On["GetCylindersBySystem"] = a => new ObservableCollection<Cylinder>(cylinders);
                more(services);
                ProgramContext.Current.System.CurrentSystem = new SystemData { ID = 4, SystemNumber = "S-4" };
                try
                {
                    new LockchartActions().ApplyDynamicKeyAccessesChanges(key, true);
                }
                finally
                {
                    ProgramContext.Current.System.CurrentSystem = system;
                }
            }
        }
    }
}
