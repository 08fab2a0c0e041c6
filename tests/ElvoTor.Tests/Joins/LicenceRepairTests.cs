using System;
using ElvoTor.Managers.License;
using ElvoTor.Managers.Locations.Interfaces;
using ElvoTor.Tests.Jobs.Data;
using Xunit;

namespace ElvoTor.Tests.Joins
{
    [Collection("ServiceLocator")] // the program's service registry is shared and not thread-safe
    public class LicenceRepairTests
    {
        // The licence repair, the import of a system and the restore of a backup take one second
        // before 1970-01-01 as "no expiry date"; any other date in the past reads as an expired
        // subscription. (Those paths open windows, so the licence manager is asked directly.)
        [Fact]
        public void WithoutALicenceThereIsNoExpiryDateToReadAsExpired()
        {
            using (new Registered().Add<ILocationManager>(new Folders()))
            {
                var manager = new LicenseManager { CurrentMKS = "MKS1" };
                Assert.False(manager.LoadLicense());
                Assert.Equal(new DateTime(1970, 1, 1).AddSeconds(-1), manager.LicenseExpirationDate());
            }
        }
    }
}
