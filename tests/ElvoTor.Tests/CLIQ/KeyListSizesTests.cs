using ElvoTor.CLIQApi.CLIQAPICommands;
using ElvoTor.CLIQApi.Parts;
using ElvoTor.CLIQApi.Types;
using Xunit;

namespace ElvoTor.Tests.CLIQ
{
    [Collection("ServiceLocator")] // the program's service registry is shared and not thread-safe
    public class KeyListSizesTests
    {
        [Fact]
        public void TheKeysTwentyByteListSizesGiveFiveMaximumsThenFiveCurrentSizes()
        {
            var device = Device.OnThePort();
            // Maximums of LOT, LOAL, NAT, FAT and schedule, then their current sizes.
            device.Answer = q => new CLIQAPIResponseCommand { SLN = 20, DTA = new byte[] { 12, 0, 0xE8, 3, 10, 0, 2, 0, 8, 0, 1, 0, 0x2C, 1, 3, 0, 0, 0, 5, 0 } };

            var sizes = new CLIQAPIInformation().ReadKeyListSizes(CLIQAPIPDPort.Key);
            Assert.Equal(0x3B, device.Requests[0].CMD);
            Assert.Equal(12, sizes.LOTMaxSize);
            Assert.Equal(1000, sizes.LOALMaxSize);
            Assert.Equal(10, sizes.NATMaxSize);
            Assert.Equal(2, sizes.FATMaxSize);
            Assert.Equal(8, sizes.ScheduleMaxSize);
            Assert.Equal(0, sizes.SysLogMaxSize);
            Assert.Equal(1, sizes.LOTCurrentSize);
            Assert.Equal(300, sizes.LOALCurrentSize);
            Assert.Equal(3, sizes.NATCurrentSize);
            Assert.Equal(0, sizes.FATCurrentSize);
            Assert.Equal(5, sizes.ScheduleCurrentSize);
        }
    }
}
