/*
 * Validates key line fields and whole key line records. Name, marking and AltMarking are checked
 * against their maximum lengths from DataModelSizes and then the base validator's general checks,
 * while notes get only the general checks. ValidateCard chains these in order and stops at the
 * first failure. Each method returns success at once while IgnoreValidations is set.
 */
using ElvoTor.DataModel.Sizes;
using ElvoTor.DataModel.Validators.Base;
using ElvoTor.DataModel.Validators.DataModel;
using ElvoTor.Types.Keys;

namespace ElvoTor.DataModel.Validators
{
    public class KeyLineValidator : BaseEntityValidator
    {
        #region Constructors

        public KeyLineValidator() { }

        #endregion

        #region Methods

        public CustomValidationResult ValidateName(string value, KeyCreationMode creationMode)
        {
            if (IgnoreValidations)
                return new CustomValidationResult();

            // Length comes first, so an overlong name reports the length message.
            CustomValidationResult validationResult = ValidateMaxLength(value, DataModelSizes.KeyLines.Name);
            if (validationResult.Validated)
                validationResult = ValidateNoSpecialCharacters(value);

            return validationResult;
        }

        public CustomValidationResult ValidateMarking(string value)
        {
            if (IgnoreValidations)
                return new CustomValidationResult();

            // The marking limit comes from DataModelSizes.KeyLines and is separate from the name
            // limit.
            CustomValidationResult validationResult = ValidateMaxLength(value, DataModelSizes.KeyLines.Marking);
            if (validationResult.Validated)
                validationResult = ValidateNoSpecialCharacters(value);

            return validationResult;
        }

        public CustomValidationResult ValidateAltMarking(string value)
        {
            if (IgnoreValidations)
                return new CustomValidationResult();

            CustomValidationResult validationResult = ValidateMaxLength(value, DataModelSizes.KeyLines.AltMarking);
            if (validationResult.Validated)
                validationResult = ValidateNoSpecialCharacters(value);

            return validationResult;
        }

        public CustomValidationResult ValidateNotes(string value)
        {
            if (IgnoreValidations)
                return new CustomValidationResult();

            // Notes have no length limit here.
            return ValidateNoSpecialCharacters(value);
        }

        public CustomValidationResult ValidateCard(KeyLine value)
        {
            if (IgnoreValidations)
                return new CustomValidationResult();

            // The order here decides which error is reported when several fields are invalid:
            // name, then marking, then AltMarking, then notes.
            CustomValidationResult validationResult = ValidateName(value.Name, value.CreationMode);

            if (validationResult.Validated)
                validationResult = ValidateMarking(value.Marking);

            if (validationResult.Validated)
                validationResult = ValidateAltMarking(value.AltMarking);

            if (validationResult.Validated)
                validationResult = ValidateNotes(value.Notes);

            return validationResult;
        }

        #endregion

    }
}
