using System;
using ElvoTor.RestUtils;
using ElvoTor.Utils.Remote;
using Xunit;

namespace ElvoTor.Tests.RemoteController
{
    public class ControllerAddressingTests
    {
        [Fact]
        public void ControllerSearchCoversTheUsableAddressesOfTheLocalNetwork()
        {
            var network = new NetworkUtils();

            uint[] range = network.GetIpUintRange("192.168.1.77", "255.255.255.0", true);

            Assert.Equal("192.168.1.1", network.ToIPAddress(range[0]).ToString());
            Assert.Equal("192.168.1.254", network.ToIPAddress(range[1]).ToString());
            Assert.Equal(new[] { network.IPToUInt("10.1.0.0"), network.IPToUInt("10.1.255.255") }, network.GetIpUintRange("10.1.2.3", "16", false));
            Assert.Equal(0u, network.IPToUInt("not an address"));
        }

        [Fact]
        public void ControllerCallDatesAreSlashSeparatedAndAnswersAreReadFromTheirFixedForm()
        {
            Assert.Equal("2024/3/5/7/8/9", RestDateTimeUtils.DateTimeToURLParameter(new DateTime(2024, 3, 5, 7, 8, 9)));
            Assert.Equal(new DateTime(2024, 3, 5, 17, 8, 9), RestDateTimeUtils.URLParameterToDateTime("2024-03-05T17:08:09"));
            Assert.Null(RestDateTimeUtils.URLParameterToDateTime("2024-03-05T17:08"));
            Assert.Null(RestDateTimeUtils.URLParameterToDateTime("2024-13-05T17:08:09"));
            Assert.Null(RestDateTimeUtils.URLParameterToDateTime(null));
        }
    }
}
