using System;
using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.DataModel;
using ElvoTor.Managers.Locations;
using ElvoTor.Managers.Locations.Interfaces;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DateAndTimes;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Settings;
using Xunit;

namespace ElvoTor.Tests.Utils
{
    [Collection("ServiceLocator")] // the program's service registry is shared and not thread-safe
    public class HandInAndValidityDatesTests
    {
        // Holds the configuration the date rules read; nothing else is called.
        private class ConfigurationService : IConfigurationService
        {
            public Configuration Configuration { get; } = new Configuration();
            public void ResetIndexers() => throw new NotSupportedException();
            public AACode GetConfigurationAACode() => throw new NotSupportedException();
            public Configuration GetConfiguration() => throw new NotSupportedException();
            public void UpdateConfiguration(Configuration configuration) => throw new NotSupportedException();
            public void UpdateConfigurationAACode(AACode aaCode) => throw new NotSupportedException();
            public void UpdateConfigurationCustomLockID(Configuration configuration) => throw new NotSupportedException();
        }

        [Fact]
        public void DefaultHandInAndStaffValidityEndFollowTheConfiguredPeriods()
        {
            // A new configuration takes its backup folder from the location manager.
            if (ServiceLocator.Current.GetService<ILocationManager>() == null)
                ServiceLocator.Current.RegisterService<ILocationManager>(new LocationManager());
            var service = ServiceLocator.Current.GetService<IConfigurationService>()
                ?? ServiceLocator.Current.RegisterService<IConfigurationService>(new ConfigurationService());
            var settings = service.Configuration.DateTimeSettings;
            var periods = new ConfigurationDaysPeriodUtils();
            var handOut = new DateTime(2024, 1, 31, 9, 30, 0);

            settings.HandInDefaultDays = periods.ConfigurationDaysPeriodToInt(0, 1, 2, false);
            settings.EmployeeValidityDefaultDays = periods.ConfigurationDaysPeriodToInt(1, 0, 0, false);
            Assert.Equal(new DateTime(2024, 3, 2, 9, 30, 0), new HandInDateTimeUtils().GetDefaultHandInDateTime(handOut));
            Assert.Equal(new DateTime(2025, 1, 31, 9, 30, 0), new EmployeeValidityUtils().GetFinalEmployeeValidityDateTime(handOut));

            settings.HandInDefaultDays = periods.ConfigurationDaysPeriodToInt(0, 1, 2, true);
            Assert.Equal(DateTime.MinValue, new HandInDateTimeUtils().GetDefaultHandInDateTime(handOut));
        }
    }
}
