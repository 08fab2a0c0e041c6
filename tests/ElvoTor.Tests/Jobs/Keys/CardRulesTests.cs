using System;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Person;
using ElvoTor.DataModel.Validators;
using ElvoTor.Managers.Languages;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.HandOutIn;
using ElvoTor.Types.Keys;
using ElvoTor.Types.UI;
using Xunit;

namespace ElvoTor.Tests.Jobs.Keys
{
    // The rules the cards check before saving: a person's (as the persons import checks it, the
    // number apart), a key's hand-out and hand-in, and a batch of cylinders or mechanical keys.
    // No language file is loaded, so each message is its marked resource key.
    [Collection("ServiceLocator")] // the program's service registry is shared and not thread-safe
    public class CardRulesTests
    {
        private static readonly DateTime Day = new DateTime(2024, 5, 10, 12, 0, 0);

        private static string Check(Func<string> check)
        {
            var employees = new Fake<IEmployeesService>();
            employees.On["GetEmployeeByID"] = a => (int)a[1] == 1 ? new Person { ID = 1, IDUser = 4, EmployeeValidDateTime = Day }
                : (int)a[1] == 2 ? new Person { ID = 2, EmployeeValidDateTime = DateTime.MinValue } : null;
            var visitors = new Fake<IVisitorsService>();
            visitors.On["GetVisitorByID"] = a => new Person { ID = 3, VisitorOutDateTime = Day };
            var users = new Fake<IUsersService>();
            users.On["GetUserByID"] = a => new User { ID = 4, IDCKey = 8 };
            using (var services = new Registered())
            {
                services.Add<ILanguageManager>(new LanguageManager());
                services.Add<IEmployeesService>(employees.Object);
                services.Add<IVisitorsService>(visitors.Object);
                services.Add<IUsersService>(users.Object);
                var message = check();
                return message == "" ? "valid" : message;
            }
        }

        private static string HandOut(HandOutPersonType personType, int idPerson, HandOutKeyType keyType, int idKey, HandOutOperation operation,
            DateTime handOut, DateTime handIn) =>
            Check(() => new HandOutValidator().ValidateCard(new HandOut { IDSystem = 1, PersonType = personType, IDPerson = idPerson,
                KeyType = keyType, IDKey = idKey, CreationDateTime = handOut.AddHours(-1), HandOutDateTime = handOut, HandInDateTime = handIn },
                operation).ValidationErrorMessage);

        [Fact]
        public void AnEmployeesUserHoldsOneCKeyAtATime()
        {
            var e = HandOutPersonType.Employee;
            var open = DateTime.MinValue;
            Assert.Equal("#msgHandOutUserHasCKey", HandOut(e, 1, HandOutKeyType.CKey, 9, HandOutOperation.New, Day, open));
            Assert.Equal("#msgHandOutUserHasCKey", HandOut(e, 1, HandOutKeyType.CKey, 9, HandOutOperation.Edit, Day, open));
            Assert.Equal("valid", HandOut(e, 1, HandOutKeyType.CKey, 8, HandOutOperation.Edit, Day, open));
            Assert.Equal("valid", HandOut(e, 1, HandOutKeyType.ElectronicKey, 9, HandOutOperation.New, Day, open));
            Assert.Equal("valid", HandOut(e, 2, HandOutKeyType.CKey, 9, HandOutOperation.New, Day, open)); // no user linked
        }

        [Fact]
        public void ACKeyHandedToAnUnknownEmployeeAsksForThePerson()
        {
            Assert.Equal("#msgHandOutsPersonIsMandatory", HandOut(HandOutPersonType.Employee, 5, HandOutKeyType.CKey, 9, HandOutOperation.New, Day, DateTime.MinValue));
        }

        [Fact]
        public void ANewPersonsNumberPassesWhileNoSystemIsOpen()
        {
            SystemData system = ProgramContext.Current.System.CurrentSystem;
            ProgramContext.Current.System.CurrentSystem = null;
            try
            {
                Assert.Equal("valid", Check(() => new Person { Type = PersonType.Employee, Number = "12" }.ValidatePerson(nameof(Person.Number)).ValidationErrorMessage));
                Assert.Equal("valid", Check(() => new EmployeeValidator().ValidateCard(new Person { FirstName = "Ana", LastName = "Ruiz", Number = "12",
                    CreationDateTime = Day, EmployeeValidDateTime = Day }, InformationCardMode.Create, false).ValidationErrorMessage));
                Assert.Equal("valid", Check(() => new VisitorValidator().ValidateCard(new Person { FirstName = "Ben", LastName = "Ode", Number = "12",
                    CreationDateTime = Day, VisitorInDateTime = Day, VisitorOutDateTime = Day }, InformationCardMode.Create, false).ValidationErrorMessage));
            }
            finally
            {
                ProgramContext.Current.System.CurrentSystem = system;
            }
        }

        [Fact]
        public void HandOutAndHandInFallInOrderWithinTheEmployeesValidityOrTheVisitorsStay()
        {
            var k = HandOutKeyType.MechanicalKey;
            var n = HandOutOperation.New;
            Assert.Equal("valid", HandOut(HandOutPersonType.Employee, 1, k, 9, n, Day, Day));
            Assert.Equal("#msgHandOutsHandOutDateMessage", HandOut(HandOutPersonType.Employee, 1, k, 9, n, Day.AddMinutes(1), DateTime.MinValue));
            Assert.Equal("#msgHandInDateMessage", HandOut(HandOutPersonType.Employee, 1, k, 9, n, Day.AddDays(-1), Day.AddMinutes(1)));
            Assert.Equal("#msgHandInIsBiggerThanHandOutErrorMessage", HandOut(HandOutPersonType.Employee, 2, k, 9, n, Day, Day.AddMinutes(-1)));
            Assert.Equal("#msgHandOutVisitorDateMessage", HandOut(HandOutPersonType.Visitor, 3, k, 9, n, Day.AddMinutes(1), DateTime.MinValue));
            Assert.Equal("#msgHandInVisitorDateMessage", HandOut(HandOutPersonType.Visitor, 3, k, 9, n, Day, Day.AddMinutes(1)));
            Assert.Equal("#msgHandOutsPersonIsMandatory", HandOut(HandOutPersonType.Employee, 5, k, 9, n, Day, DateTime.MinValue)); // unknown person
            Assert.Equal("#msgHandOutsKeyIsMandatory", HandOut(HandOutPersonType.Employee, 1, HandOutKeyType.None, 9, n, Day, DateTime.MinValue));
        }

        [Fact]
        public void AHandedOutKeysValidityEndsByItsHandIn()
        {
            var handOut = new HandOut { HandOutDateTime = Day.AddDays(-5), HandInDateTime = Day };
            string Validity(KeyValidityMode mode, DateTime? from, DateTime? to) =>
                Check(() => new ElectronicKeyValidator().ValidateValidityMode(mode, from, to, handOut).ValidationErrorMessage);

            Assert.Equal("valid", Validity(KeyValidityMode.FromTo, Day.AddDays(-1), Day));
            Assert.Equal("#VALIDITY_TO_CANT_BE_HIGHER_THAN_HAND_IN_DATE", Validity(KeyValidityMode.FromTo, Day.AddDays(-1), Day.AddMinutes(1)));
            Assert.Equal("#SCHEDULE_FROM_TO", Validity(KeyValidityMode.FromTo, Day, Day.AddDays(-1)));
            Assert.Equal("#INCORRECT_VALIDITY_DATE", Validity(KeyValidityMode.FromTo, new DateTime(1899, 12, 31), Day));
            Assert.Equal("#MandatoryValidationError", Validity(KeyValidityMode.FromTo, Day, null));
            Assert.Equal("valid", Validity(default, Day, Day.AddDays(9))); // no dates kept
            handOut.HandInDateTime = DateTime.MinValue; // not handed in yet: no limit
            Assert.Equal("valid", Validity(KeyValidityMode.FromTo, Day.AddDays(-1), Day.AddDays(9)));
        }

        [Fact]
        public void AnEmployeeIsNamedAndValidNoEarlierThanCreated()
        {
            string Employee(string firstName, DateTime? created, DateTime? validTo) => Check(() => new EmployeeValidator().ValidateCard(
                new Person { FirstName = firstName, LastName = "Ruiz", CreationDateTime = created, EmployeeValidDateTime = validTo }, InformationCardMode.Create, true).ValidationErrorMessage);

            Assert.Equal("valid", Employee("Ana", Day, Day));
            Assert.Equal("valid", Employee("Ana", Day, DateTime.MinValue)); // valid without end
            Assert.Equal("#MENSAGEM_DATA_FIM_MAIOR_DATA_CRIACAO", Employee("Ana", Day, Day.AddMinutes(-1)));
            Assert.Equal("#MandatoryValidationError", Employee("Ana", null, Day));
            Assert.Equal("#MandatoryValidationError", Employee("", Day, Day));
        }

        [Fact]
        public void AVisitorComesNoEarlierThanCreatedAndLeavesNoEarlierThanCome()
        {
            string Visitor(DateTime? inTime, DateTime? outTime) => Check(() => new VisitorValidator().ValidateCard(
                new Person { FirstName = "Ben", LastName = "Ode", CreationDateTime = Day, VisitorInDateTime = inTime, VisitorOutDateTime = outTime }, InformationCardMode.Create, true).ValidationErrorMessage);

            Assert.Equal("valid", Visitor(Day, Day));
            Assert.Equal("valid", Visitor(Day.AddHours(1), DateTime.MinValue)); // not left yet
            Assert.Equal("#PM097", Visitor(Day.AddMinutes(-1), Day.AddHours(1)));
            Assert.Equal("#PM098", Visitor(DateTime.MinValue, Day.AddMinutes(-1)));
            Assert.Equal("#PM099", Visitor(Day.AddHours(2), Day.AddHours(1)));
        }

        [Fact]
        public void ABatchsLastNumberedNameMustFitAndItsCountStartAndIntervalBeWholeNumbersInRange()
        {
            string baseName = new string('d', 47); // "<base> 96" is exactly the 50 characters a name holds
            string Batch(string name, string count, string start, string interval) => Check(() =>
                new CylinderValidator().ValidateDefaultName(name, count, 50, start, interval).ValidationErrorMessage + "|"
                + new MechanicalKeyValidator().ValidateDefaultName(name, count, 50, start, interval).ValidationErrorMessage);

            Assert.Equal("|", Batch(baseName, "20", "1", "5"));
            Assert.Equal("#CylinderDefaultNameLengthValidationError|#MechanicalKeyDefaultNameLengthValidationError", Batch(baseName, "21", "1", "5"));
            foreach (var (count, start, interval) in new[] { ("0", "1", "5"), ("51", "1", "5"), ("2.5", "1", "5"), ("20", "one", "5"), ("20", "1", "") })
                Assert.Equal("#PossibleValueError|#PossibleValueError", Batch("Door", count, start, interval));
        }
    }
}
