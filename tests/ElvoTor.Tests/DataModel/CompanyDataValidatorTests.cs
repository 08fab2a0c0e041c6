using ElvoTor.DataModel.SubModel.Configuration;
using ElvoTor.DataModel.Validators;
using ElvoTor.DataModel.Validators.Utils;
using ElvoTor.Managers.Languages;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using Xunit;

namespace ElvoTor.Tests.DataModel
{
    [Collection("ServiceLocator")] // the program's service registry is shared and not thread-safe
    public class CompanyDataValidatorTests
    {
        [Fact]
        public void CompanyDataCardReportsTheFirstBadFieldUnlessValidationsAreIgnored()
        {
            // No language file is loaded, so each message is its marked resource key.
            if (ServiceLocator.Current.GetService<ILanguageManager>() == null)
                ServiceLocator.Current.RegisterService<ILanguageManager>(new LanguageManager());
            var validator = new CompanyDataValidator();
            var company = new ConfigurationCompanyData { Name = "Locks Ltd   ", Address = "1 Main St", Phone = "+34 91-555#12", Email = "" };

            Assert.True(validator.ValidateCard(company).Validated);

            company.Email = "office(at)locks";
            Assert.Equal("#InvalidEmailAddressValidationError", validator.ValidateCard(company).ValidationErrorMessage);
            company.Phone = "555 CALL";
            Assert.Equal("#InvalidPhoneNumberValidationError", validator.ValidateCard(company).ValidationErrorMessage);
            company.Name = new string('n', 200);
            Assert.Equal("#MaximumLengthValidationError", validator.ValidateCard(company).ValidationErrorMessage);

            using (new ValidationsIgnorer())
                Assert.True(validator.ValidateCard(company).Validated);
            Assert.False(validator.ValidateCard(company).Validated);
        }
    }
}
