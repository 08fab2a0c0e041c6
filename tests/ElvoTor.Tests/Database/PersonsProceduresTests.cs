using System.Linq;
using ElvoTor.DataModel;
using ElvoTor.Managers.Locations.Interfaces;
using ElvoTor.Transceivers.DatabaseTransceivers;
using ElvoTor.Types.User;
using ElvoTor.UIModel.Columns;
using ElvoTor.Utils.Security;
using Xunit;
using static ElvoTor.Tests.Database.RecordingDatabase;

namespace ElvoTor.Tests.Database
{
    [Collection("ServiceLocator")]
    public class PersonsProceduresTests
    {
        [Fact]
        public void ThePersonUserSystemConfigurationAndCounterCallsFindTheirProcedures()
        {
            using (var db = new RecordingDatabase())
            using (var services = new Registered())
            {
                services.Fake<ILocationManager>(); // the configuration's default paths
                var persons = new PersonsTransceiver();
                Call(() => persons.GetPersonsBySystem(1));
                Call(() => persons.CreatePerson(new Person()));
                Call(() => persons.UpdatePerson(new Person()));
                Call(() => persons.DeletePersonByID(1, 2));
                Call(() => persons.DeletePersonsBySystem(1));
                var handOuts = new HandOutsTransceiver();
                Call(() => handOuts.GetHandOutsBySystem(1));
                Call(() => handOuts.GetHandOutByID(1, 2));
                Call(() => handOuts.CreateHandOut(new HandOut()));
                Call(() => handOuts.UpdateHandOut(new HandOut()));
                Call(() => handOuts.DeleteHandOutsBySystem(1));
                var handIns = new HandInsTransceiver();
                Call(() => handIns.GetHandInsBySystem(1));
                Call(() => handIns.GetHandInByID(1, 2));
                Call(() => handIns.CreateHandIn(new HandIn()));
                Call(() => handIns.DeleteHandInsBySystem(1));
                var templates = new HandOutInTextTemplatesTransceiver();
                Call(() => templates.GetHandOutInTextTemplates());
                Call(() => templates.CreateHandOutInTextTemplate(new HandOutInTextTemplate()));
                Call(() => templates.CreateHandOutInTextTemplateExtended(new HandOutInTextTemplate()));
                Call(() => templates.UpdateHandOutInTextTemplate(new HandOutInTextTemplate()));
                Call(() => templates.DeleteHandOutInTextTemplate(1));
                Call(() => templates.DeleteHandOutInTextTemplates());
                var users = new UsersTransceiver();
                var user = new User();
                Call(() => users.GetUsersBySystem(1));
                Call(() => users.GetUserByID(1, 2));
                Call(() => users.CreateUser(user));
                Call(() => users.UpdateUser(user));
                Call(() => users.DeleteUser(user));
                Call(() => users.DeleteUsersBySystem(1));
                Call(() => users.SetUserPassword(user, new ProtectedString("secret")));
                Call(() => users.SetUserRights(1, 2, new UserRightItems(2, UserRole.Administrator)));
                Call(() => users.GetUserRights(1, 2, UserRole.Administrator));
                Call(() => users.GetUserPassword(user));
                var userConfiguration = new UserConfigurationTransceiver();
                Call(() => userConfiguration.GetUserConfiguration(1, 2));
                Call(() => userConfiguration.CreateUserConfiguration(1, 2, new UserConfiguration()));
                Call(() => userConfiguration.UpdateUserConfiguration(1, 2, new UserConfiguration()));
                Call(() => userConfiguration.DeleteUserConfiguration(1, 2));
                Call(() => userConfiguration.DeleteUserConfigurationBySystem(1));
                var columns = new ColumnsTransceiver();
                Call(() => columns.CreateColumns(1, 2, (int)ColumnsSection.PersonsList, new byte[1]));
                Call(() => columns.DeleteColumnsByUser(1, 2));
                Call(() => columns.GetColumnsByUser(ColumnsSection.PersonsList, 1, 2));
                Call(() => columns.UpdateColumns(new ColumnsDataModel(ColumnsSection.PersonsList), 1, 2));
                Call(() => columns.DeleteColumnsBySystem(1));
                var configuration = new ConfigurationTransceiver();
                Call(() => configuration.GetConfigurationAACode());
                Call(() => configuration.GetConfiguration());
                Call(() => configuration.CreateConfiguration(new Configuration()));
                Call(() => configuration.UpdateConfiguration(new Configuration()));
                Call(() => configuration.UpdateConfigurationAACode(ElvoTor.CLIQ.CLIQObjects.AACode.FromByte(1)));
                Call(() => configuration.DeleteConfiguration());
                var systems = new SystemsTransceiver();
                var system = new SystemData();
                Call(() => systems.CountSystems());
                Call(() => systems.GetSystems());
                Call(() => systems.ExistsSystemBySystemNumber("MKS"));
                Call(() => systems.GetSystemVersionBySystemNumber("MKS"));
                Call(() => systems.GetSystemByID(1));
                Call(() => systems.GetSystemBySystemNumber("MKS"));
                Call(() => systems.CreateSystem(system));
                Call(() => systems.CreateSystemExtended(system));
                Call(() => systems.UpdateSystem(system));
                Call(() => systems.DeleteSystem(1));
                var counters = new CountersTransceiver();
                Call(() => counters.GetCounters());
                Call(() => counters.CreateCounters(new Counters()));
                Call(() => counters.UpdateCounters(new Counters()));
                Call(() => counters.DeleteCounters());
                var systemCounters = new SystemCountersTransceiver();
                Call(() => systemCounters.GetSystemCountersBySystem(1));
                Call(() => systemCounters.CreateSystemCounters(new SystemCounters()));
                Call(() => systemCounters.UpdateSystemCounters(new SystemCounters()));
                Call(() => systemCounters.DeleteSystemCountersBySystem(1));

                Assert.Equal(64, db.Called.Count());
                Assert.Empty(db.Mismatches());
            }
        }
    }
}
