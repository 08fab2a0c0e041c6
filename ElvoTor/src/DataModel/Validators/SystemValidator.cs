/*
 * Checks the project and customer fields of a SystemData record and reports the first failure as a
 * CustomValidationResult. Each text field except the notes is checked first against its
 * DataModelSizes.System length limit and then by a content check. Every method returns a default
 * result when IgnoreValidations is set. ValidateCard runs the field checks in a fixed order and
 * stops at the first one that fails, so later fields go unchecked. None of the fields goes through
 * ValidateMandatory.
 */
using ElvoTor.DataModel.Sizes;
using ElvoTor.DataModel.Validators.Base;
using ElvoTor.DataModel.Validators.DataModel;

namespace ElvoTor.DataModel.Validators {
	public class SystemValidator : BaseEntityValidator {
		public SystemValidator() {
		}

		public CustomValidationResult ValidateProject(string value) {
			if (IgnoreValidations) {
				return new CustomValidationResult();
			}

			// Project is the first field ValidateCard checks, so its error hides any error in a
			// later field.
			CustomValidationResult result = ValidateMaxLength(value, DataModelSizes.System.Project);
			if (result.Validated) {
				result = ValidateNoSpecialCharacters(value);
			}

			return result;
		}
		
		/// <summary>
		/// Customer address, city, country, name and zip code share the
		/// length-then-special-character chain; the character check is skipped once the length
		/// check has failed.
		/// </summary>
		public CustomValidationResult ValidateCustomerAddress(string value) {
			if (IgnoreValidations) {
				return new CustomValidationResult();
			}

			CustomValidationResult result = ValidateMaxLength(value, DataModelSizes.System.CustomerAddress);
			if (result.Validated) {
				result = ValidateNoSpecialCharacters(value);
			}

			return result;
		}
		
		public CustomValidationResult ValidateCustomerCity(string value) {
			if (IgnoreValidations) {
				return new CustomValidationResult();
			}

			CustomValidationResult result = ValidateMaxLength(value, DataModelSizes.System.CustomerCity);
			if (result.Validated) {
				result = ValidateNoSpecialCharacters(value);
			}

			return result;
		}
		
		public CustomValidationResult ValidateCustomerCountry(string value) {
			if (IgnoreValidations) {
				return new CustomValidationResult();
			}

			CustomValidationResult result = ValidateMaxLength(value, DataModelSizes.System.CustomerCountry);
			if (result.Validated) {
				result = ValidateNoSpecialCharacters(value);
			}

			return result;
		}
		
		public CustomValidationResult ValidateCustomerEmail(string value) {
			if (IgnoreValidations) {
				return new CustomValidationResult();
			}

			CustomValidationResult result = ValidateMaxLength(value, DataModelSizes.System.CustomerEmail);
			if (result.Validated) {
				// The e-mail format is tested only for non-empty text, so a blank customer e-mail
				// is accepted by this method as long as ValidateMaxLength passes it.
				if (!string.IsNullOrEmpty(value)) {
					result = ValidateEmailAddress(value);
				}
			}

			return result;
		}
		
		public CustomValidationResult ValidateCustomerName(string value) {
			if (IgnoreValidations) {
				return new CustomValidationResult();
			}

			CustomValidationResult result = ValidateMaxLength(value, DataModelSizes.System.CustomerName);
			if (result.Validated) {
				result = ValidateNoSpecialCharacters(value);
			}

			return result;
		}		
		
		public CustomValidationResult ValidateCustomerPhone(string value) {
			if (IgnoreValidations) {
				return new CustomValidationResult();
			}

			CustomValidationResult result = ValidateMaxLength(value, DataModelSizes.System.CustomerPhone);
			if (result.Validated) {
				// The phone uses ValidatePhoneNumber in place of the special character check used
				// by the other customer fields.
				result = ValidatePhoneNumber(value);
			}

			return result;
		}
		
		public CustomValidationResult ValidateCustomerZipCode(string value) {
			if (IgnoreValidations) {
				return new CustomValidationResult();
			}

			CustomValidationResult result = ValidateMaxLength(value, DataModelSizes.System.CustomerZipCode);
			if (result.Validated) {
				result = ValidateNoSpecialCharacters(value);
			}

			return result;
		}
		
		/// <summary>
		/// Notes carry no length limit here; only the special character check runs.
		/// </summary>
		public CustomValidationResult ValidateNotes(string value) {
			if (IgnoreValidations) {
				return new CustomValidationResult();
			}

			return ValidateNoSpecialCharacters(value);
		}

		public CustomValidationResult ValidateCard(SystemData value) {
			if (IgnoreValidations) {
				return new CustomValidationResult();
			}

			// The checks run in this order: project, address, city, country, e-mail, name, phone,
			// zip code, notes. The result of the first failure is returned unchanged.
			CustomValidationResult result = ValidateProject(value.Project);
			if (result.Validated) {
				result = ValidateCustomerAddress(value.CustomerAddress);
			}

			if (result.Validated) {
				result = ValidateCustomerCity(value.CustomerCity);
			}

			if (result.Validated) {
				result = ValidateCustomerCountry(value.CustomerCountry);
			}

			if (result.Validated) {
				result = ValidateCustomerEmail(value.CustomerEmail);
			}

			if (result.Validated) {
				result = ValidateCustomerName(value.CustomerName);
			}

			if (result.Validated) {
				result = ValidateCustomerPhone(value.CustomerPhone);
			}

			if (result.Validated) {
				result = ValidateCustomerZipCode(value.CustomerZipCode);
			}

			if (result.Validated) {
				result = ValidateNotes(value.Notes);
			}
			
			return result;
		}
	}
}
