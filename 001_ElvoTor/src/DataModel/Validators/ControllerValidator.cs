using ElvoTor.DataModel.Sizes;
using ElvoTor.DataModel.Validators.Base;
using ElvoTor.DataModel.Validators.DataModel;

namespace ElvoTor.DataModel.Validators
{
    /// <summary>
    /// Validators for controller fields: length and character checks. Each passes at once while validations are ignored.
    /// </summary>
    public class ControllerValidator : BaseEntityValidator
    {
        public ControllerValidator() { }

        public CustomValidationResult ValidateName(string value)
        {
            if (IgnoreValidations)
                return new CustomValidationResult();

            CustomValidationResult validationResult = ValidateMaxLength(value, DataModelSizes.Controllers.Name);
            if (validationResult.Validated)
                validationResult = ValidateNoSpecialCharacters(value);

            return validationResult;
        }

        public CustomValidationResult ValidateMarking(string value)
        {
            if (IgnoreValidations)
                return new CustomValidationResult();

            CustomValidationResult validationResult = ValidateMaxLength(value, DataModelSizes.Controllers.Marking);
            if (validationResult.Validated)
                validationResult = ValidateNoSpecialCharacters(value);

            return validationResult;
        }

        public CustomValidationResult ValidateIPAddress(string value)
        {
            if (IgnoreValidations)
                return new CustomValidationResult();

            CustomValidationResult validationResult = ValidateMaxLength(value, DataModelSizes.Controllers.IPAddress);
            if (validationResult.Validated)
                validationResult = ValidateNoSpecialCharacters(value);

            return validationResult;
        }
    }
}
