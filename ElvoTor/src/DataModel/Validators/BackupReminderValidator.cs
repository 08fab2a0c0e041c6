using System;
using ElvoTor.DataModel.Validators.Base;
using ElvoTor.DataModel.Validators.DataModel;

namespace ElvoTor.DataModel.Validators
{
    /// <summary>
    /// Validators for backup reminder days: an enabled day needs a start time.
    /// </summary>
    public class BackupReminderValidator : BaseEntityValidator
    {
        public BackupReminderValidator() { }

        public CustomValidationResult ValidateFromTime(DateTime? value)
        {
            if (IgnoreValidations)
                return new CustomValidationResult();

            return ValidateMandatory(value);
        }
    }
}
