using System.IO;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Managers.License;
using ElvoTor.Managers.License.Interfaces;
using ElvoTor.Managers.Locations.Interfaces;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Managers.Notifications;
using ElvoTor.Tests.CLIQ;
using Xunit;

namespace ElvoTor.Tests.Jobs.Data
{
    [Collection("ServiceLocator")] // the program's service registry is shared and not thread-safe
    public class LicenseTests
    {
        private readonly Folders folders = new Folders();

        [Fact]
        public void AnInstalledLicenceFileIsRefusedAndGrantsNoFeature()
        {
            string file = Path.Combine(folders.Path, "bought.lic");
            File.WriteAllText(file, "{\"LockingSystemId\":\"MKS1\",\"Features\":{\"CLM_CLMRemote\":{}}}");
            using (new Registered().Add<ILocationManager>(folders).Add<ILogManager>(new NoLog()))
            {
                var manager = new LicenseManager { CurrentMKS = "MKS1" };
                Assert.False(manager.LoadLicense());
                Assert.True(manager.InstallLicense(file));
                Assert.True(manager.IsLicenseFileFound());

                Assert.False(manager.LoadLicense());
                Assert.False(manager.LicenseLoaded);
                Assert.False(manager.TestLicenseCustomLockID("MKS1"));
                Assert.Equal("MKS1", manager.CurrentMKS);
                Assert.False(manager.IsRemoteLicensed() || manager.IsCLMLicensed() || manager.CheckIfMultiSystemFeatureActivated());
                Assert.Empty(manager.GetLicenseAvailableFeatures());
                Assert.Equal(0, manager.GetMaxAvailableWPD());

                Assert.True(manager.UninstallLicense());
                Assert.False(manager.IsLicenseFileFound());
            }
        }

        [Fact]
        public void WithoutTheRemoteLicenceTheNotificationsAskNoControllerForItsJobs()
        {
            // No controller actions are registered: asking them would fail.
            using (new Registered().Add<ILocationManager>(folders).Add<ILogManager>(new NoLog())
                .Add<ICLIQLicenseManager>(new LicenseManager()).Add<IControllerActions>(null))
            {
                new NotificationsManager().CheckController();
            }
        }
    }
}
