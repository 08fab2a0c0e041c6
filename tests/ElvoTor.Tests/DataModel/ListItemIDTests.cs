using System.Collections.Generic;
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.DataModel.Lists.RemoteList;
using Xunit;

namespace ElvoTor.Tests.DataModel
{
    public class ListItemIDTests
    {
        [Fact]
        public void RemoteListEntriesSortByItemTypeThenID()
        {
            var device = new RemoteListItemID(RemoteListItemType.RemotePD, 9);
            var controller = new RemoteListItemID(RemoteListItemType.Controller, 1);
            Assert.True(device.CompareTo(controller) < 0);
            Assert.True(controller.CompareTo(device) > 0);

            var ids = new List<RemoteListItemID>
            {
                new RemoteListItemID(RemoteListItemType.Controller, 1),
                new RemoteListItemID(RemoteListItemType.RemotePD, 5),
                new RemoteListItemID(RemoteListItemType.Controller, 0),
                new RemoteListItemID(RemoteListItemType.RemotePD, 2),
            };
            ids.Sort();
            Assert.Equal(new[] { "RemotePD2", "RemotePD5", "Controller0", "Controller1" }, ids.ConvertAll(i => i.ItemType.ToString() + i.ID));
        }

        [Fact]
        public void CylinderListRowsSortGroupsFirstThenByItemTypeThenID()
        {
            var cylinder = new CylinderListItemID(CylinderListItemType.Cylinder, 9);
            var grouped = new CylinderListItemID(CylinderListItemType.CylinderGrouped, 1);
            Assert.True(cylinder.CompareTo(grouped) < 0);
            Assert.True(grouped.CompareTo(cylinder) > 0);

            var ids = new List<CylinderListItemID>
            {
                new CylinderListItemID(CylinderListItemType.Cylinder, 3),
                new CylinderListItemID(CylinderListItemType.CylinderGrouped, 1),
                new CylinderListItemID(CylinderListItemType.CylinderGroup, 2),
                new CylinderListItemID(CylinderListItemType.Cylinder, 1),
            };
            ids.Sort();
            Assert.Equal(new[] { "CylinderGroup2", "Cylinder1", "Cylinder3", "CylinderGrouped1" }, ids.ConvertAll(i => i.ItemType.ToString() + i.ID));
        }
    }
}
