using System.Collections.ObjectModel;
using System.Linq;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.Managers.Messages.Interfaces;
using ElvoTor.Services;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Cylinders;
using Xunit;

namespace ElvoTor.Tests.ViewModels
{
    // The C-Key lockchart's cylinder axis, as its window reads it from the C-Key cylinder list:
    // loose cylinders and groups by position, a group's cylinders under it once it is opened.
    [Collection("ServiceLocator")] // the program's service registry is shared and not thread-safe
    public class CKeyLockchartTests
    {
        [Fact]
        public void TheCylinderAxisListsLooseCylindersAndGroupsByPositionAndAnOpenedGroupsCylindersUnderIt()
        {
            using (var services = new Registered())
            {
                var group = new CylinderGroup { IDSystem = 1, ID = 5, Position = 2, CylinderQty = 1 };
                var grouped = new Cylinder { IDSystem = 1, ID = 2, Position = 3, IDCylinderGroup = 5, Status = CylinderStatus.Installed };
                var cylinders = services.Fake<ICylindersService>();
                cylinders.On["GetCylindersBySystem"] = a => new ObservableCollection<Cylinder>
                    { new Cylinder { IDSystem = 1, ID = 1, Position = 4, Status = CylinderStatus.Installed }, grouped };
                cylinders.On["GetCylindersByCylinderGroup"] = a => new ObservableCollection<Cylinder> { grouped };
                services.Fake<IMessageManager>();
                services.Fake<ICylinderGroupsService>().On["GetCylinderGroupsBySystem"] = a => new ObservableCollection<CylinderGroup> { group };
                var list = new CylinderListCKeyLockchartService();

                ObservableCollection<CylinderListItemAdapter> items = list.GetCylinderCKeyListBySystem(1, true, true, false, true);
                Assert.Equal(new[] { "CylinderGroup5", "Cylinder1" }, items.Select(i => i.ID.ItemType.ToString() + i.ID.ID));

                list.OpenNode((CylinderListItemCylinderGroupAdapter)items[0]);
                items = list.GetCylinderCKeyListBySystem(1, true, true, false, false);
                Assert.Equal(new[] { "CylinderGroup5", "CylinderGrouped2", "Cylinder1" }, items.Select(i => i.ID.ItemType.ToString() + i.ID.ID));
            }
        }
    }
}
