using ElvoTor.DataModel.Sizes;
using ElvoTor.DataModel.Validators.Base;
using ElvoTor.DataModel.Validators.DataModel;

namespace ElvoTor.DataModel.Validators
{
    /// <summary>
    /// Validators for schedule templates: the name is mandatory and limited in length; notes have only the character rule.
    /// </summary>
    public class ScheduleTemplateValidator : BaseEntityValidator
    {
        public ScheduleTemplateValidator() { }

        public CustomValidationResult ValidateName(string value)
        {
            if (IgnoreValidations)
                return new CustomValidationResult();

            CustomValidationResult validationResult = ValidateMandatory(value);
            if (validationResult.Validated)
                validationResult = ValidateMaxLength(value, DataModelSizes.ScheduleTemplates.Name);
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
    }
}
