/*
 * Validates the text fields of a CKey. The name is checked against its configured maximum length
 * and then the base validator's general checks, and the notes go through those general checks
 * alone.
 */
using ElvoTor.DataModel.Sizes;
using ElvoTor.DataModel.Validators.Base;
using ElvoTor.DataModel.Validators.DataModel;

namespace ElvoTor.DataModel.Validators
{
    public class CKeyValidator : BaseEntityValidator
    {
        #region Constructors

        public CKeyValidator() { }

        #endregion

        #region Methods

        public CustomValidationResult ValidateName(string value)
        {
            if (IgnoreValidations)
                return new CustomValidationResult();

            // Length is tested before the other check, so an overlong name reports the length
            // message.
            CustomValidationResult validationResult = ValidateMaxLength(value, DataModelSizes.CKeys.Name);
            if (validationResult.Validated)
                validationResult = ValidateNoSpecialCharacters(value);

            return validationResult;
        }

        public CustomValidationResult ValidateNotes(string value)
        {
            if (IgnoreValidations)
                return new CustomValidationResult();

            return ValidateNoSpecialCharacters(value);
        }

        /// <summary>
        /// Checks the name first and the notes only if the name passed, so the result carries the
        /// first failure found.
        /// </summary>
        public CustomValidationResult ValidateCard(CKey value)
        {
            if (IgnoreValidations)
                return new CustomValidationResult();

            CustomValidationResult validationResult = ValidateName(value.Name);

            if (validationResult.Validated)
                validationResult = ValidateNotes(value.Notes);

            return validationResult;
        }

        #endregion

    }
}
