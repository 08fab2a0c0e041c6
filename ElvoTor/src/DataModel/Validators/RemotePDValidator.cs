using ElvoTor.DataModel.Sizes;
using ElvoTor.DataModel.Validators.Base;
using ElvoTor.DataModel.Validators.DataModel;

namespace ElvoTor.DataModel.Validators
{
    /// <summary>
    /// Validators for remote PD fields: length and character checks. Each passes at once while validations are ignored.
    /// </summary>
    public class RemotePDValidator : BaseEntityValidator
    {
        public RemotePDValidator() { }

        public CustomValidationResult ValidateName(string value)
        {
            if (IgnoreValidations)
                return new CustomValidationResult();

            CustomValidationResult validationResult = ValidateMaxLength(value, DataModelSizes.RemotePDs.Name);
            if (validationResult.Validated)
                validationResult = ValidateNoSpecialCharacters(value);

            return validationResult;
        }

        public CustomValidationResult ValidateMarking(string value)
        {
            if (IgnoreValidations)
                return new CustomValidationResult();

            CustomValidationResult validationResult = ValidateMaxLength(value, DataModelSizes.RemotePDs.Marking);
            if (validationResult.Validated)
                validationResult = ValidateNoSpecialCharacters(value);

            return validationResult;
        }

        public CustomValidationResult ValidateMACAddress(string value)
        {
            if (IgnoreValidations)
                return new CustomValidationResult();

            CustomValidationResult validationResult = ValidateMaxLength(value, DataModelSizes.RemotePDs.MACAddress);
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
        public CustomValidationResult ValidateCard(RemotePD value)
        {
            if (IgnoreValidations)
                return new CustomValidationResult();

            CustomValidationResult result = ValidateName(value.Name);
            if (result.Validated)
                result = ValidateMarking(value.Marking);
            if (result.Validated)
                result = ValidateMACAddress(value.MACAddress);
            if (result.Validated)
                result = ValidateIPAddress(value.IPAddress);

            return result;
        }
    }
}
