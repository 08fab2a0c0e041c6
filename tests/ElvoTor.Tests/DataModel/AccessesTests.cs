using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.Lockchart;
using Xunit;

namespace ElvoTor.Tests.DataModel
{
    public class AccessesTests
    {
        [Fact]
        public void LockchartAccessWindowGrowsBothWaysAndKeepsEarlierAccesses()
        {
            var accesses = new Accesses();
            Assert.True(accesses.GetAccess(5).IsEmpty());

            accesses.SetAccess(5, AccessTypes.Get(AccessType.ON, AccessType.OFF));
            accesses.SetAccessB(2, AccessType.Plus);
            accesses.SetAccessA(8, AccessType.Minus);

            Assert.Equal(2, accesses.FirstIndex);
            Assert.Equal(14, accesses.AccessesData.Length);
            Assert.Equal(AccessTypes.Get(AccessType.ON, AccessType.OFF), accesses.GetAccess(5));
            Assert.Equal(AccessTypes.Get(AccessType.None, AccessType.Plus), accesses.GetAccess(2));
            Assert.Equal(AccessType.Minus, accesses.GetAccess(8, LockchartAccessSide.A));
            Assert.Equal(AccessType.None, accesses.GetAccess(8, LockchartAccessSide.B));
            Assert.True(accesses.GetAccess(6).IsEmpty());
            Assert.True(accesses.GetAccess(1).IsEmpty());
            Assert.True(accesses.GetAccess(9).IsEmpty());

            accesses.SetAccessA(5, AccessType.Disabled);
            Assert.Equal(AccessTypes.Get(AccessType.Disabled, AccessType.OFF), accesses.GetAccess(5));
        }
    }
}
