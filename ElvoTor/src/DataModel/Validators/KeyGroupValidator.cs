/*
 * Checks a key group's name and notes, returning the first failing CustomValidationResult; every
 * check returns a default result when IgnoreValidations is set.
 */
using ElvoTor.DataModel.Sizes;
using ElvoTor.DataModel.Validators.Base;
using ElvoTor.DataModel.Validators.DataModel;

namespace ElvoTor.DataModel.Validators {
	public class KeyGroupValidator : BaseEntityValidator {
		public KeyGroupValidator() {
		}

		public CustomValidationResult ValidateName(string value) {
			if (IgnoreValidations) {
				return new CustomValidationResult();
			}

			CustomValidationResult result = ValidateMaxLength(value, DataModelSizes.KeyGroups.Name);
			if (result.Validated) {
				result = ValidateNoSpecialCharacters(value);
			}

			return result;
		}

		public CustomValidationResult ValidateNotes(string value) {
			if (IgnoreValidations) {
				return new CustomValidationResult();
			}

			return ValidateNoSpecialCharacters(value);
		}

		public CustomValidationResult ValidateCard(KeyGroup value) {
			if (IgnoreValidations) {
				return new CustomValidationResult();
			}

			// The name is checked before the notes. It has no ValidateMandatory step, only the
			// length and character checks.
			CustomValidationResult result = ValidateName(value.Name);
			if (result.Validated) {
				result = ValidateNotes(value.Notes);
			}

			return result;
		}
	}
}
