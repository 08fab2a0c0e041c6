using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using Xunit;

namespace ElvoTor.Tests.FileFormats
{
    public class SGUFICRCTests
    {
        [Fact]
        public void ModuleCRCIsTheByteSumWrittenBigEndianAndChecksOnlyUntouchedData()
        {
            byte[] data = { 0x10, 0xFF, 0x01, 0x80 };

            byte[] crc = SGUFICRC.CalculateCRC(data, SGUFICRCMode.Module);

            Assert.Equal(new byte[] { 0x00, 0x00, 0x01, 0x90 }, crc);
            Assert.True(SGUFICRC.CheckCRC(data, 0x190, SGUFICRCMode.Module));
            data[2] = 0x02;
            Assert.False(SGUFICRC.CheckCRC(data, 0x190, SGUFICRCMode.Module));
        }
    }
}
