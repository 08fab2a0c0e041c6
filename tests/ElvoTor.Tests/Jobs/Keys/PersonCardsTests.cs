using System;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Validators;
using ElvoTor.Managers.Languages;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Types.UI;
using Xunit;

namespace ElvoTor.Tests.Jobs.Keys
{
    // An employee's or visitor's card as the persons import checks it (the person number is
    // checked apart); no language file is loaded, so each message is its marked resource key.
    [Collection("ServiceLocator")] // the program's service registry is shared and not thread-safe
    public class PersonCardsTests
    {
        private static readonly DateTime Day = new DateTime(2024, 5, 10, 9, 0, 0);

        private static string Card(Func<string> check)
        {
            using (var services = new Registered())
            {
                services.Add<ILanguageManager>(new LanguageManager());
                var message = check();
                return message == "" ? "valid" : message;
            }
        }

        [Fact]
        public void AnEmployeeIsNamedAndValidNoEarlierThanCreated()
        {
            string Employee(string firstName, DateTime? created, DateTime? validTo) => Card(() => new EmployeeValidator().ValidateCard(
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
            string Visitor(DateTime? inTime, DateTime? outTime) => Card(() => new VisitorValidator().ValidateCard(
                new Person { FirstName = "Ben", LastName = "Ode", CreationDateTime = Day, VisitorInDateTime = inTime, VisitorOutDateTime = outTime }, InformationCardMode.Create, true).ValidationErrorMessage);

            Assert.Equal("valid", Visitor(Day, Day));
            Assert.Equal("valid", Visitor(Day.AddHours(1), DateTime.MinValue)); // not left yet
            Assert.Equal("#PM097", Visitor(Day.AddMinutes(-1), Day.AddHours(1)));
            Assert.Equal("#PM098", Visitor(DateTime.MinValue, Day.AddMinutes(-1)));
            Assert.Equal("#PM099", Visitor(Day.AddHours(2), Day.AddHours(1)));
        }
    }
}
