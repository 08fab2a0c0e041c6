using ElvoTor.DataModel.SubModel.Cylinders;
using Xunit;

namespace ElvoTor.Tests.DataModel
{
    public class CylinderListSizesTests
    {
        [Fact]
        public void CylinderListSizesKeepTheirStoredBytesAndCompareByCapacityOnly()
        {
            var sizes = new CylinderListSizes(500, 2, 0, 0, 5, 0) { LOAKCurrentSize = 7, LOUKCurrentSize = 8 };

            byte[] data = sizes.GetBytes();
            var back = new CylinderListSizes(data);

            Assert.Equal(32, data.Length);
            Assert.Equal(new byte[] { 0xF4, 0x01, 0, 0 }, new System.ArraySegment<byte>(data, 0, 4));
            Assert.Equal(5, back.Reserved);
            Assert.Equal(8, back.LOUKCurrentSize);
            Assert.True(CylinderListSizes.Compare(sizes, new CylinderListSizes(500, 2, 0, 0, 5, 0)));
            Assert.False(CylinderListSizes.Compare(sizes, new CylinderListSizes(500, 2, 0, 0, 5, 1)));
            Assert.Equal(0, new CylinderListSizes(new byte[23]).LOAKMaxSize);
            Assert.False(sizes.HasCompleteLists());
            Assert.True(new CylinderListSizes(0, 0, 0, 1, 0, 0).HasCompleteLists());
        }
    }
}
