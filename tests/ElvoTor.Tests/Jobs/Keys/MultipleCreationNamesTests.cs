using ElvoTor.DataModel.Validators;
using ElvoTor.Managers.Languages;
using ElvoTor.Managers.Languages.Interfaces;
using Xunit;

namespace ElvoTor.Tests.Jobs.Keys
{
    // Several cylinders or mechanical keys are created at once under one base name, numbered from
    // a start by an interval; the cards check the batch before it is made.
    [Collection("ServiceLocator")] // the program's service registry is shared and not thread-safe
    public class MultipleCreationNamesTests
    {
        [Fact]
        public void TheLastNumberedNameMustFitAndTheCountStartAndIntervalBeWholeNumbersInRange()
        {
            using (var services = new Registered())
            {
                services.Add<ILanguageManager>(new LanguageManager());
                string baseName = new string('d', 47); // "<base> 96" is exactly the 50 characters a name holds
                var cylinders = new CylinderValidator();
                var keys = new MechanicalKeyValidator();

                Assert.True(cylinders.ValidateDefaultName(baseName, "20", 50, "1", "5").Validated);
                Assert.True(keys.ValidateDefaultName(baseName, "20", 50, "1", "5").Validated);
                Assert.Equal("#CylinderDefaultNameLengthValidationError", cylinders.ValidateDefaultName(baseName, "21", 50, "1", "5").ValidationErrorMessage);
                Assert.Equal("#MechanicalKeyDefaultNameLengthValidationError", keys.ValidateDefaultName(baseName, "21", 50, "1", "5").ValidationErrorMessage);

                foreach (var (count, start, interval) in new[] { ("0", "1", "5"), ("51", "1", "5"), ("2.5", "1", "5"), ("20", "one", "5"), ("20", "1", "") })
                {
                    Assert.Equal(("#PossibleValueError", "#PossibleValueError"), (cylinders.ValidateDefaultName("Door", count, 50, start, interval).ValidationErrorMessage,
                        keys.ValidateDefaultName("Key", count, 50, start, interval).ValidationErrorMessage));
                }
            }
        }
    }
}
