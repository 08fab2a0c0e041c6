using System.Collections.Generic;
using ElvoTor.DataModel.Notifications;
using ElvoTor.Types.Notifications;
using Xunit;

namespace ElvoTor.Tests.DataModel
{
    public class OverdueKeyItemIDTests
    {
        [Fact]
        public void OverdueKeyNotificationsSortByKeyTypeThenNumberAndMatchOnlyTheSameKey()
        {
            var ids = new List<OverdueKeyItemID>
            {
                new OverdueKeyItemID(NotificationKeyType.CKey, 1),
                new OverdueKeyItemID(NotificationKeyType.ElectronicKey, 9),
                new OverdueKeyItemID(NotificationKeyType.MechanicalKey, 9),
                new OverdueKeyItemID(NotificationKeyType.ElectronicKey, 3),
            };

            ids.Sort();

            Assert.Equal(new[] { "MechanicalKey9", "ElectronicKey3", "ElectronicKey9", "CKey1" }, ids.ConvertAll(i => i.KeyType.ToString() + i.IDKey));
            Assert.Equal(2, ids.BinarySearch(new OverdueKeyItemID(NotificationKeyType.ElectronicKey, 9)));
            Assert.True(ids.BinarySearch(new OverdueKeyItemID(NotificationKeyType.CKey, 9)) < 0);
            Assert.Equal(1, ids[0].CompareTo(null));
        }
    }
}
