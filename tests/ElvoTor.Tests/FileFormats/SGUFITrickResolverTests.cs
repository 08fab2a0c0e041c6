using System.Linq;
using ElvoTor.FileFormats.SGUFIEngine.DataModel;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using Xunit;

namespace ElvoTor.Tests.FileFormats
{
    public class SGUFITrickResolverTests
    {
        [Fact]
        public void CRCTrickAcceptsDataThatFillsItsLastSegmentExactly()
        {
            // The CRC is taken per 100000-byte segment, so 100000 bytes make one full segment.
            byte[] data = Enumerable.Range(0, 100000).Select(i => (byte)(i % 251 + 1)).ToArray();
            byte[] parameter = new byte[] { (byte)'1' }.Concat(SGUFICRC.CalculateCRC(data, SGUFICRCMode.Module)).ToArray();

            var tricks = new SGUFITrickInformation();
            tricks.TricksUsed = 1;
            tricks.FlagOrder[0] = (byte)SGUFITrickType.CRC;
            tricks.FlagParameters.Add(parameter);

            Assert.True(new SGUFITrickResolver().ResolveCRC(tricks, data));
        }
    }
}
