using System;
using System.Reflection;
using ElvoTor.AppFlow;
using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.Managers.Locations.Interfaces;
using ElvoTor.RestUtils;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.Remote;
using Xunit;

namespace ElvoTor.Tests.RemoteController
{
    [Collection("ServiceLocator")] // the registry, RestCaller.URLBase and the current system are shared
    public class ControllerAddressingTests
    {
        [Fact]
        public void AfterLoginTheControllerCallsGoToTheSystemsStoredControllerAddress()
        {
            string urlBase = RestCaller.URLBase;
            SystemData system = ProgramContext.Current.System.CurrentSystem;
            using (var services = new Registered())
            {
                services.Fake<IControllersService>().On["GetControllerBySystem"] = args => (int)args[0] == 2 ? new Controller { UseCustomIP = true, IPAddress = "10.1.2.3", ServerGenericCertificateThumbprint = "9E 11" } : null;
                services.Fake<ILocationManager>();
                var configuration = services.Fake<IConfigurationService>();
                configuration.On["GetConfigurationAACode"] = args => new AACode();
                configuration.On["GetConfiguration"] = args => new Configuration();
                services.Undo(() => { RestCaller.URLBase = urlBase; ProgramContext.Current.System.CurrentSystem = system; });
                ProgramContext.Current.System.CurrentSystem = new SystemData { ID = 2, SystemNumber = "S-2" };
                typeof(AppController).GetMethod("SetRemoteCertificates", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(new AppController(), null);

                Assert.Equal("http://10.1.2.3:51130/remote_controller", RestCaller.URLBase);
            }
        }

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
