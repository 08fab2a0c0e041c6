using System;
using System.Linq;
using ElvoTor.Actions;
using ElvoTor.DataModel;
using ElvoTor.Managers.Locations.Interfaces;
using ElvoTor.Services;
using ElvoTor.Services.Interfaces;
using ElvoTor.Tests.Jobs.Data;
using ElvoTor.Transceivers.Interfaces;
using Xunit;

namespace ElvoTor.Tests.ViewModels
{
    // The general settings read the configuration afresh through the configuration actions and
    // save it whole; the saved configuration is then the one the program's screens read, and a
    // write the database refuses leaves the one before.
    [Collection("ServiceLocator")] // the program's service registry is shared and not thread-safe
    public class GeneralSettingsTests
    {
        [Fact]
        public void TheSavedConfigurationIsTheOneTheProgramReadsOnceTheDatabaseTookIt()
        {
            using (var services = new Registered())
            {
                services.Add<ILocationManager>(new Folders());
                var stored = new Configuration();
                var transceiver = services.Fake<IConfigurationTransceiver>();
                transceiver.On["GetConfiguration"] = a => stored;
                var service = new ConfigurationService();
                services.Add<IConfigurationService>(service);
                var actions = new ConfigurationActions();

                Configuration edited = actions.GetConfiguration();
                Assert.Same(stored, edited);
                edited.Security.IdleTime = 600;
                edited.DateTimeSettings.AllowUserToConfigureDST = true;
                actions.UpdateConfiguration(edited);
                Assert.Same(edited, transceiver.Calls.Last().Args[0]);
                Assert.Same(edited, service.Configuration);

                var refused = new Configuration();
                transceiver.On["UpdateConfiguration"] = a => throw new InvalidOperationException("no database");
                Assert.Throws<InvalidOperationException>(() => actions.UpdateConfiguration(refused));
                Assert.Same(edited, service.Configuration);
            }
        }
    }
}
