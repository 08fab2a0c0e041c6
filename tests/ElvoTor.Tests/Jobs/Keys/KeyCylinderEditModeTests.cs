using System.Collections.Generic;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.CKeys;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Lockchart;
using ElvoTor.Utils.Lockchart;
using Xunit;

namespace ElvoTor.Tests.Jobs.Keys
{
    // A click on a key's cell of a cylinder in the lockchart's cylinder edit mode, as the
    // lockchart's data editor passes it on: a grant or a withdrawal is planned as a cylinder job
    // on the clicked side, and a second click undoes it together with its job.
    [Collection("ServiceLocator")] // the program's service registry is shared and not thread-safe
    public class KeyCylinderEditModeTests
    {
        private readonly Accesses keyAccesses = new Accesses(), groupAccesses = new Accesses();
        private readonly List<Job> jobs = new List<Job>();
        private readonly Cylinder cylinder = new Cylinder { IDSystem = 1, ID = 7, Type = CylinderType.EM, AccessesIndex = 3,
            ProgrammedModeA = CLIQAPIProgrammingMode.Functional, CLIQGroupA = 10, CLIQUIDA = 20 };
        private readonly ElectronicKey key = new ElectronicKey { IDSystem = 1, ID = 4, IDKeyGroup = 2, Status = KeyStatus.HandedOut,
            ProgrammedMode = CLIQAPIProgrammingMode.Functional, CLIQGroup = 10, CLIQUID = 30 };

        private bool Click()
        {
            var accesses = new Fake<IAccessesService>();
            accesses.On["GetAccessesByID"] = a => (AccessesKeyType)a[1] == AccessesKeyType.KeyGroup ? groupAccesses : keyAccesses;
            SystemData system = ProgramContext.Current.System.CurrentSystem;
            using (var services = new Registered())
            {
                ReplacementKeyAuthorizationsTests.AddJobServices(services, jobs, accesses.Object);
                services.Undo(() => ProgramContext.Current.System.CurrentSystem = system);
                ProgramContext.Current.System.CurrentSystem = new SystemData { ID = 1, SystemNumber = "S-1" };
                return new LockchartAccessesElectronicKeyForCylinderEditModeTransition().Transition(cylinder, key, LockchartAccessSide.Both, false);
            }
        }

        [Fact]
        public void AGrantToAKeyWhoseGroupIsLosingTheCylinderIsPlannedOnTheClickedSideAndUndoneWithItsJob()
        {
            keyAccesses.SetAccess(3, new AccessTypes(AccessType.Minus_OFF, AccessType.None));
            groupAccesses.SetAccessA(3, AccessType.Minus);

            Assert.True(Click()); // both sides asked: the programmed side A is used
            Assert.Equal(AccessType.Minus_Plus, keyAccesses.GetAccessA(3));
            var job = Assert.Single(jobs);
            Assert.Equal((JobReason.AddElectronicKeyPermission, 4, LockchartAccessSide.A), (job.Reason, job.IDAuxElement, job.CylinderSide));

            Assert.True(Click());
            Assert.Equal(AccessType.Minus_OFF, keyAccesses.GetAccessA(3));
            Assert.Empty(jobs);
            Assert.Equal(JobElementStatus.None, cylinder.JobElementStatus);
        }

        [Fact]
        public void AMasterCKeysAccessIsSwitchedOffAndOnOnASingleCylinderAndOnEitherSideOfADoubleOne()
        {
            var cKeyAccesses = new Accesses();
            var accesses = new Fake<IAccessesService>();
            accesses.On["GetAccessesByID"] = a => cKeyAccesses;
            var master = new CKey { IDSystem = 1, ID = 8, Type = CKeyType.Master };
            SystemData system = ProgramContext.Current.System.CurrentSystem;
            CKey authenticated = ProgramContext.Current.Authentication.AuthenticatedCKey;
            using (var services = new Registered())
            {
                services.Add<IAccessesService>(accesses.Object);
                services.Undo(() => { ProgramContext.Current.System.CurrentSystem = system; ProgramContext.Current.Authentication.AuthenticatedCKey = authenticated; });
                ProgramContext.Current.System.CurrentSystem = new SystemData { ID = 1, SystemNumber = "S-1" };
                ProgramContext.Current.Authentication.AuthenticatedCKey = new CKey { IDSystem = 1, ID = 1, Type = CKeyType.Master };
                var single = new Cylinder { IDSystem = 1, ID = 7, Type = CylinderType.E_, AccessesIndex = 3 };
                var twoSided = new Cylinder { IDSystem = 1, ID = 9, Type = CylinderType.EE, AccessesIndex = 4 };
                cKeyAccesses.SetAccessA(3, AccessType.MasterCKeyON);
                cKeyAccesses.SetAccess(4, new AccessTypes(AccessType.MasterCKeyON, AccessType.MasterCKeyON));

                Assert.True(new LockchartAccessesCKeyForCylinderEditModeTransition().Transition(single, master, LockchartAccessSide.Both));
                Assert.Equal(AccessType.CKeyOFF, cKeyAccesses.GetAccessA(3));
                Assert.True(new LockchartAccessesCKeyForCylinderEditModeTransition().Transition(single, master, LockchartAccessSide.Both));
                Assert.Equal(AccessType.MasterCKeyON, cKeyAccesses.GetAccessA(3));

                Assert.True(new LockchartAccessesCKeyForCylinderEditModeTransition().Transition(twoSided, master, LockchartAccessSide.A));
                Assert.Equal(new[] { AccessType.CKeyOFF, AccessType.MasterCKeyON }, new[] { cKeyAccesses.GetAccessA(4), cKeyAccesses.GetAccessB(4) });
                Assert.True(new LockchartAccessesCKeyForCylinderEditModeTransition().Transition(twoSided, master, LockchartAccessSide.B));
                Assert.Equal(new[] { AccessType.CKeyOFF, AccessType.CKeyOFF }, new[] { cKeyAccesses.GetAccessA(4), cKeyAccesses.GetAccessB(4) });
            }
        }
    }
}
