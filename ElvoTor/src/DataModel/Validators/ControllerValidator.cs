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

        /// <summary>
        /// The fields are checked in order and the first failing rule's message is returned.
        /// </summary>
        public CustomValidationResult ValidateCard(Controller value)
        {
            if (IgnoreValidations)
                return new CustomValidationResult();

            CustomValidationResult result = ValidateName(value.Name);
            if (result.Validated)
                result = ValidateMarking(value.Marking);
            if (result.Validated)
                result = ValidateIPAddress(value.IPAddress);

            return result;
        }
    }
}
