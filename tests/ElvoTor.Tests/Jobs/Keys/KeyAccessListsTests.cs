using System.Collections.ObjectModel;
using System.Linq;
using ElvoTor.Actions;
using ElvoTor.Actions.Interfaces;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.Cylinders;
using Xunit;

namespace ElvoTor.Tests.Jobs.Keys
{
    // The cylinders a key, a key group or a person's keys open, as the access lists and the
    // access reports read them from the lockchart; the cylinders a group's card offers.
    [Collection("ServiceLocator")] // the program's service registry is shared and not thread-safe
    public class KeyAccessListsTests
    {
        private readonly Fake<IAccessesService> accesses = new Fake<IAccessesService>();
        private readonly Fake<ICylindersService> cylinders = new Fake<ICylindersService>();
        private readonly Accesses keyAccesses = new Accesses(), lineAccesses = new Accesses();

        public KeyAccessListsTests()
        {
            accesses.On["GetAccessesByID"] = a => (AccessesKeyType)a[1] == AccessesKeyType.KeyLine ? lineAccesses : keyAccesses;
            cylinders.On["GetCylindersBySystem"] = a => new ObservableCollection<Cylinder>
            {
                new Cylinder { ID = 1, AccessesIndex = 1, Type = CylinderType.EM, Status = CylinderStatus.Installed, Position = 9 },
                new Cylinder { ID = 2, AccessesIndex = 2, Type = CylinderType.EE, Status = CylinderStatus.Installed, Position = 7, IDCylinderGroup = 5 },
                new Cylinder { ID = 3, AccessesIndex = 3, Type = CylinderType.EE, Status = CylinderStatus.Planned, Position = 1, IDCylinderGroup = 6 },
                new Cylinder { ID = 4, AccessesIndex = 4, Type = CylinderType.MM, Status = CylinderStatus.InStock, Position = 2 },
                new Cylinder { ID = 5, AccessesIndex = 5, Type = CylinderType.EE, Status = CylinderStatus.InStock, Position = 3, IDCylinderGroup = 5 },
            };
            keyAccesses.SetAccess(1, new AccessTypes(AccessType.ON, AccessType.OFF));
            keyAccesses.SetAccess(2, new AccessTypes(AccessType.Plus, AccessType.ON_ON)); // a pending grant opens nothing yet
            keyAccesses.SetAccess(3, new AccessTypes(AccessType.ON, AccessType.ON));
            lineAccesses.SetAccess(1, new AccessTypes(AccessType.OFF, AccessType.ON));
            lineAccesses.SetAccess(4, new AccessTypes(AccessType.OFF, AccessType.ON));
        }

        private static string Sides(System.Collections.Generic.IEnumerable<(int id, CylinderSide side)> items) =>
            string.Join(" ", items.Select(i => i.id + ":" + i.side));

        [Fact]
        public void AKeyGroupOpensItsElectronicSidesOnlyOnceGranted()
        {
            using (var services = new Registered())
            {
                services.Add<IAccessesService>(accesses.Object);
                services.Add<ICylindersService>(cylinders.Object);

                var items = new KeyGroupActions().GetCylinderAccesses(new KeyGroup { IDSystem = 1, ID = 2 });

                Assert.Equal("1:ASide 2:BSide 3:Both", Sides(items.Select(i => (i.IDCylinder, i.Side))));
            }
        }

        [Fact]
        public void APersonsAccessReportJoinsTheCylindersOfTheirKeysPerSideLeavingPlannedOnesOut()
        {
            using (var services = new Registered())
            {
                services.Add<IAccessesService>(accesses.Object);
                services.Add<ICylindersService>(cylinders.Object);
                var electronicKeys = new Fake<IElectronicKeysService>();
                electronicKeys.On["GetElectronicKeysInPossessionBySystem"] = a => new ObservableCollection<ElectronicKey> { new ElectronicKey { IDSystem = 1, ID = 5, Name = "E5" } };
                services.Add<IElectronicKeysService>(electronicKeys.Object);
                var mechanicalKeys = new Fake<IMechanicalKeysService>();
                mechanicalKeys.On["GetMechanicalKeysInPossessionBySystem"] = a => new ObservableCollection<MechanicalKey>
                    { new MechanicalKey { IDSystem = 1, ID = 6, IDKeyLine = 9, Name = "M6" }, new MechanicalKey { IDSystem = 1, ID = 7, IDKeyLine = 9, Name = "M7" } };
                services.Add<IMechanicalKeysService>(mechanicalKeys.Object);
                services.Add<IElectronicKeyActions>(new ElectronicKeyActions());
                services.Add<IMechanicalKeyActions>(new MechanicalKeyActions());

                var report = new PersonActions().GetKeyCylinderAccessBySystem(1, 3, true, true, true, true);

                Assert.Equal(new[] { "E5", "M6", "M7" }, report.Keys.Select(k => k.KeyName));
                Assert.Equal("1:ASide 2:BSide 1:BSide 4:BSide", Sides(report.Cylinders.Select(c => (c.IDCylinder, c.CylinderSide))));

                // Without the electronic A sides, cylinder 1 stays only for its mechanical B side.
                report = new PersonActions().GetKeyCylinderAccessBySystem(1, 3, false, true, true, true);
                Assert.Equal("2:BSide 1:BSide 4:BSide", Sides(report.Cylinders.Select(c => (c.IDCylinder, c.CylinderSide))));
            }
        }

        [Fact]
        public void AGroupsCardListsItsOwnCylindersTickedThenTheUngroupedOnesEachByPosition()
        {
            using (var services = new Registered())
            {
                services.Add<ICylindersService>(cylinders.Object);

                var items = new CylinderGroupActions().GetGroupedAndUngroupedCylinders(new CylinderGroup { IDSystem = 1, ID = 5 });

                Assert.Equal("5+ 2+ 4 1", string.Join(" ", items.Select(i => i.Cylinder.ID + (i.Checked ? "+" : ""))));
            }
        }
    }
}
