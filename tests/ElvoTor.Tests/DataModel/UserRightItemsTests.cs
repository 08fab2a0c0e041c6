using System;
using ElvoTor.DataModel;
using ElvoTor.Types.User;
using ElvoTor.Types.UserRights;
using Xunit;

namespace ElvoTor.Tests.DataModel
{
    public class UserRightItemsTests
    {
        [Fact]
        public void RightsAreATreeFoundByTypeAtAnyDepthAndEachTypeOnlyOnce()
        {
            var rights = new UserRightItems(4, UserRole.User);
            var keys = rights.AddUserRight(new UserRightRootItem(UserRightItemType.KeyList, "", "", false, true, false, true, false));
            var export = rights.AddUserRight(keys, new UserRightBooleanItem(UserRightItemType.ExportKeyList, "", "", true, false, false, true, false, true));

            Assert.Single(rights.Items);
            Assert.Same(export, keys.Items[0]);
            Assert.Same(export, rights.Get(UserRightItemType.ExportKeyList));
            Assert.Equal((int)UserRightItemType.ExportKeyList, export.IDUserRight);
            Assert.Equal(2, rights.GetList().Count);
            Assert.Null(rights.Get(UserRightItemType.PrintKeyList));
            Assert.Throws<ArgumentException>(() => rights.AddUserRight(new UserRightRootItem(UserRightItemType.KeyList, "", "", false, true, false, true, false)));
        }
    }
}
