using ElvoTor.DataModel.SubModel.CKeys;
using ElvoTor.DataModel.SubModel.Cylinders;
using ElvoTor.Utils.ListSizes;
using Xunit;

namespace ElvoTor.Tests.Utils
{
    public class ListSizesUtilsTests
    {
        private readonly ListSizesUtils utils = new ListSizesUtils();

        [Fact]
        public void CylinderListSizesAreSixteenBitWordsInFixedOrderAndOldTwelveByteBlocksStillLoad()
        {
            var sizes = new CylinderListSizes(300, 2, 3, 4, 5, 6) { LOAKCurrentSize = 7, LOUKCurrentSize = 513 };

            byte[] data = utils.GetBytes(sizes);

            Assert.Equal(new byte[] { 44, 1, 2, 0, 3, 0, 4, 0, 5, 0, 6, 0, 7, 0, 1, 2 }, data);
            var back = utils.GetCylinderListSizes(data);
            Assert.Equal(300, back.LOAKMaxSize);
            Assert.Equal(6, back.SysLogMaxSize);
            Assert.Equal(513, back.LOUKCurrentSize);

            var old = utils.GetCylinderListSizes(new byte[] { 9, 0, 0, 0, 0, 0, 0, 0, 0, 0, 1, 0 });
            Assert.Equal(9, old.LOAKMaxSize);
            Assert.Equal(1, old.SysLogMaxSize);
            Assert.Equal(0, old.LOAKCurrentSize);

            Assert.Null(utils.GetBytes(new CylinderListSizes { LOAKCurrentSize = 7 }));
            Assert.Equal(0, utils.GetCylinderListSizes(null).LOAKMaxSize);
        }

        [Fact]
        public void CKeyListSizesRoundTripAndAllZeroIsStoredAsNothing()
        {
            var sizes = new CKeyListSizes(1, 2, 3, 4, 1000, 6);

            var back = utils.GetCKeyListSizes(utils.GetBytes(sizes));

            Assert.Equal(1, back.LOTMaxSize);
            Assert.Equal(2, back.LOALMaxSize);
            Assert.Equal(1000, back.ATBufferMaxSize);
            Assert.Equal(6, back.SysLogMaxSize);
            Assert.Null(utils.GetBytes(new CKeyListSizes()));
        }
    }
}
