using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Transactions;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Actions;
using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.Commands.Updates;
using ElvoTor.Context;
using ElvoTor.DataModel.Events;
using ElvoTor.DataModel.Lists.AuditTrailList;
using ElvoTor.DataModel;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Managers.Languages;
using ElvoTor.Managers.Locations.Interfaces;
using ElvoTor.Managers.MessageDialogs.Interfaces;
using ElvoTor.Managers.MessageDialogs.Types;
using ElvoTor.Managers.Messages.Interfaces;
using ElvoTor.Messages.Employees;
using ElvoTor.Messages.HandOuts;
using ElvoTor.Messages.KeyLines;
using ElvoTor.Messages.Notifications;
using ElvoTor.Services.Interfaces;
using ElvoTor.Services;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.Configuration;
using ElvoTor.Types.Events;
using ElvoTor.Types.HandOutIn;
using ElvoTor.Types.Notifications;
using ElvoTor.Utils.LazyFinders;
using Xunit;

namespace ElvoTor.Tests.ViewModels
{
    // The jobs the person list, employee, key group, key line and text template cards, the
    // event logs and the audit trail lists start, through the actions, commands and services they
    // call (their view models hold WPF types, which Mono can't load).
    [Collection("ServiceLocator")] // the program's service registry, context and finders are shared and not thread-safe
    public class PersonAndKeyScreensTests
    {
        // The registry with what every action reaches: a database whose scopes are real, dialogs
        // answered Yes, messages recorded and system 1 open. The hand-out finder keeps the first
        // service it gets, so it is made to ask the registry again.
        internal static Registered Services(out Fake<IMessageDialogManager> dialogs, out Fake<IMessageManager> messages)
        {
            var services = new Registered();
            SystemData system = ProgramContext.Current.System.CurrentSystem;
            FieldInfo handOutFinder = typeof(HandOutLazyFinder).GetField("handOutService", BindingFlags.NonPublic | BindingFlags.Static);
            ProgramContext.Current.System.CurrentSystem = new SystemData { ID = 1, SystemNumber = "S-1" };
            handOutFinder.SetValue(null, null);
            services.Undo(() => { ProgramContext.Current.System.CurrentSystem = system; handOutFinder.SetValue(null, null); });
            services.Fake<IDatabaseManager>().On["GenerateTransactionScope"] = a => new TransactionScope();
            dialogs = services.Fake<IMessageDialogManager>();
            dialogs.On["ShowQuestion_No_Yes"] = a => MessageDialogButtonType.Yes;
            messages = services.Fake<IMessageManager>();
            services.Add<ILanguageManager>(new LanguageManager());
            services.Fake<IUserRightsActions>().Answer = c => true;
            return services;
        }

        private static string[] Calls<T>(Fake<T> fake) where T : class => fake.Calls.Select(c => c.MethodName).ToArray();

        [Fact]
        public void AnEmployeeCardsEditIsStoredWithItsOverdueNoticeAndAnnounced()
        {
            using (var services = Services(out _, out var messages))
            {
                var employees = services.Fake<IEmployeesService>();
                var overdue = services.Fake<IOverdueEmployeesNotificationsActions>();
                overdue.On["CheckForEmployeeUpdated"] = a => EntityUpdateNotificationResult.RemovedNotification;
                var employee = new Person { IDSystem = 1, ID = 3, FirstName = "Ana", LastName = "Ruiz" };

                new UpdateEmployeeCommand().Execute(employee);
                Assert.Same(employee, employees.Calls.Single().Args[0]);
                Assert.Same(employee, overdue.Calls.Single().Args[0]);
                Assert.IsType<OverdueEmployeeNotificationDeletedMessage>(messages.Calls[0].Args[0]);
                Assert.Same(employee, ((EmployeeUpdatedMessage)messages.Calls.Last().Args[0]).Employee);
            }
        }

        [Fact]
        public void ANewEmployeeTakesTheFirstFreeNumberAndTheNextPersonIDOfTheOpenSystem()
        {
            using (var services = Services(out var dialogs, out var messages))
            {
                int number = 41;
                var counters = services.Fake<ICountersService>();
                counters.On["GetNextEmployeeNumber"] = a => number++;
                services.Fake<IPersonsService>().On["ExistsPersonNumber"] = a => new[] { "E41", "E42" }.Contains((string)a[1]);
                services.Fake<ISystemCountersService>().On["GetNextIDPerson"] = a => (int)a[0] == 1 ? 8 : 0;
                var employees = services.Fake<IEmployeesService>();
                services.Fake<IOverdueEmployeesNotificationsActions>();
                var employee = new Person { FirstName = "Ana", LastName = "Ruiz" };

                new EmployeeActions().CreateEmployee(employee);
                Assert.Same(employee, employees.Calls.Single().Args[0]);
                Assert.Equal(new object[] { 1, 8, "E43" }, new object[] { employee.IDSystem, employee.ID, employee.Number });
                Assert.Equal("UpdateCounters", counters.Calls.Last().MethodName);
                Assert.Same(employee, ((EmployeeCreatedMessage)messages.Calls.Single().Args[0]).Employee);
                Assert.DoesNotContain("ShowError", Calls(dialogs));
            }
        }

        [Fact]
        public void DeletingAnEmployeeFromTheListIsRefusedWhileItHoldsKeys()
        {
            using (var services = Services(out var dialogs, out _))
            {
                var employees = services.Fake<IEmployeesService>();
                var keys = services.Fake<IKeysInPossessionListService>();
                services.Fake<IUsersService>();
                services.Fake<IOverdueEmployeesNotificationsActions>();
                var employee = new Person { IDSystem = 1, ID = 3 };

                keys.On["HasKeysInPossession"] = a => true;
                new EmployeeActions().DeleteEmployee(employee);
                Assert.DoesNotContain("DeleteEmployee", Calls(employees));

                keys.On["HasKeysInPossession"] = a => false;
                new EmployeeActions().DeleteEmployee(employee);
                Assert.Same(employee, employees.Calls.Single(c => c.MethodName == "DeleteEmployee").Args[0]);
                Assert.DoesNotContain("ShowError", Calls(dialogs));
            }
        }

        [Fact]
        public void TheKeyGroupAndKeyLineCardsSaveThroughTheirUpdateCommandsAndAnnounceIt()
        {
            using (var services = Services(out _, out var messages))
            {
                var keyGroups = services.Fake<IKeyGroupsService>();
                var keyLines = services.Fake<IKeyLinesService>();
                services.Fake<ILocationManager>(); // the configuration reads its backup folder from it
                services.Fake<IConfigurationService>().On["get_Configuration"] = a => new Configuration { AACode = new AACode() };
                var keyGroup = new KeyGroup { IDSystem = 1, ID = 2, Name = "Staff", CLIQGroup = 3 };
                var keyLine = new KeyLine { IDSystem = 1, ID = 5, Name = "Hall", Marking = "H-1" };

                new UpdateKeyGroupCommand().Execute(keyGroup);
                new UpdateKeyLineCommand().Execute(keyLine);
                Assert.Same(keyGroup, keyGroups.Calls.Single(c => c.MethodName == "UpdateKeyGroup").Args[0]);
                Assert.Same(keyLine, keyLines.Calls.Single(c => c.MethodName == "UpdateKeyLine").Args[0]);
                Assert.Same(keyGroup, ((KeyGroupUpdatedMessage)messages.Calls[0].Args[0]).KeyGroup);
                Assert.Same(keyLine, ((KeyLineUpdatedMessage)messages.Calls[1].Args[0]).KeyLine);
            }
        }

        [Fact]
        public void AnElementsEventLogHoldsOnlyItsOwnStatusAndAccessChanges()
        {
            using (var services = Services(out _, out _))
            {
                var transceiver = services.Fake<IEventsTransceiver>();
                transceiver.On["GetStatusChangeEventsByElement"] = a => new ObservableCollection<EventStatusChangeInformation>
                    { new EventStatusChangeInformation((EventElementType)a[1], (int)a[2]) { IDSystem = 1, IDEvent = (int)a[2] } };
                transceiver.On["GetAccessChangeEventsByElement"] = a => new ObservableCollection<EventAccessChangeInformation>
                    { new EventAccessChangeInformation((EventElementType)a[1], (int)a[2]) { IDSystem = 1, IDEvent = (int)a[2] } };
                var statusChanges = new EventsStatusChangeService();
                var accessChanges = new EventsAccessChangeService();

                Assert.Equal(7, statusChanges.GetEventsByElement(1, EventElementType.Cylinder, 7).Single().IDEvent);
                Assert.Equal(8, statusChanges.GetEventsByElement(1, EventElementType.MechanicalKey, 8).Single().IDEvent);
                Assert.Equal(EventElementType.ElectronicKey, accessChanges.GetEventsByElement(1, EventElementType.ElectronicKey, 7).Single().ID.ElementType);
                Assert.Equal(9, accessChanges.GetEventsByElement(1, EventElementType.ElectronicKey, 9).Single().IDEvent);
            }
        }

        [Fact]
        public void ACylindersAuditTrailThatCannotBeReadIsAnErrorNotThePreviousCylindersTrail()
        {
            using (var services = Services(out _, out _))
            {
                services.Fake<IAuditTrailCylindersTransceiver>().On["GetAuditTrailByCylinder"] = a => (int)a[1] == 4
                    ? new ObservableCollection<CylinderAuditTrailItem> { new CylinderAuditTrailItem { IDSystem = 1, ID = 1, IDCylinder = 4 } }
                    : throw new InvalidOperationException("store");
                var auditTrails = new AuditTrailCylindersService();

                var shown = auditTrails.GetAuditTrailByCylinder(new Cylinder { IDSystem = 1, ID = 4 }, 1);
                Assert.Equal(4, shown.Single().IDCylinder);
                Assert.ThrowsAny<Exception>(() => auditTrails.GetAuditTrailByCylinder(new Cylinder { IDSystem = 1, ID = 5 }, 1));
                Assert.Empty(shown);
            }
        }

        [Fact]
        public void APersonListReadAgainAfterAFailedWriteRenumbersOnlyTheSecondHolderOfANumber()
        {
            using (var services = Services(out _, out _))
            {
                // Two stored people share a number; the first write of the renumbered one fails.
                var transceiver = services.Fake<IPersonsTransceiver>();
                transceiver.On["GetPersonsBySystem"] = a => new ObservableCollection<Person>
                    { new Person { IDSystem = 1, ID = 1, Number = "E7" }, new Person { IDSystem = 1, ID = 2, Number = "E7" } };
                bool failing = true;
                transceiver.On["UpdatePerson"] = a => { if (failing) { failing = false; throw new InvalidOperationException("store"); } return null; };
                var persons = new PersonsService();

                Assert.ThrowsAny<Exception>(() => persons.GetPersonsBySystem(1));
                Assert.Equal(new[] { "E7", "E7_1" }, persons.GetPersonsBySystem(1).Select(p => p.Number));
                Assert.Equal(new[] { 2, 2 }, transceiver.Calls.Where(c => c.MethodName == "UpdatePerson").Select(c => ((Person)c.Args[0]).ID));
            }
        }

        [Fact]
        public void ATextTemplateIsAnnouncedToTheListsOfItsKindAndDeletedOnlyAfterYes()
        {
            using (var services = Services(out var dialogs, out var messages))
            {
                var templates = services.Fake<IHandOutInTextTemplatesService>();
                var handOut = new HandOutInTextTemplate { Name = "Loan", TemplateType = HandOutInTextTemplateType.HandOut };

                new HandOutInTextTemplatesActions().CreateHandOutInTextTemplate(handOut);
                Assert.Same(handOut, templates.Calls.Single().Args[0]);
                Assert.IsType<HandOutTextTemplateCreatedMessage>(messages.Calls.Single().Args[0]);

                dialogs.On["ShowQuestion_No_Yes"] = a => MessageDialogButtonType.No;
                new HandOutInTextTemplatesActions().DeleteHandOutInTextTemplate(handOut);
                Assert.Single(templates.Calls);
                dialogs.On["ShowQuestion_No_Yes"] = a => MessageDialogButtonType.Yes;
                new HandOutInTextTemplatesActions().DeleteHandOutInTextTemplate(handOut);
                Assert.Equal("DeleteHandOutInTextTemplate", templates.Calls.Last().MethodName);
            }
        }
    }
}
