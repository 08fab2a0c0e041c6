/*
 * Checks the fields of a person record from an information card and reports the first rule broken
 * as a CustomValidationResult, whose Validated flag decides whether each chain goes on. Every
 * public check first honours the inherited IgnoreValidations switch. It then runs inherited checks
 * (ValidateMandatory, ValidateMaxLength with a DataModelSizes.Persons limit,
 * ValidateNoSpecialCharacters, ValidateEmailAddress) one after another and stops at the first that
 * fails. ValidateCard strings all field checks together for a whole Person. Only the person number
 * check reaches outside, asking the persons service, fetched lazily through the service locator,
 * whether the number is already taken in the current system.
 */
using ElvoTor.Context;
using ElvoTor.DataModel.Sizes;
using ElvoTor.DataModel.Validators.Base;
using ElvoTor.DataModel.Validators.DataModel;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.UI;
using ElvoTor.Utils.DependencyInjection;
using System;

namespace ElvoTor.DataModel.Validators {
	public class EmployeeValidator :  BaseEntityValidator {
		/// <summary>
		/// Static, so one resolved service is shared by every EmployeeValidator. It stays null
		/// until PersonsService is first read, and the lookup is repeated for as long as the
		/// locator hands back null.
		/// </summary>
		private static IPersonsService personsService;

		public EmployeeValidator() {
		}

		private static IPersonsService PersonsService {
			get {
				if (personsService == null) {
					personsService = ServiceLocator.Current.GetService<IPersonsService>();
				}

				return personsService;
			}
		}

		/// <summary>
		/// Title is optional: there is no ValidateMandatory step. The character check runs only
		/// when the length check passed, so a title that is too long reports the length message and
		/// nothing else.
		/// </summary>
		public CustomValidationResult ValidateTitle(string value) {
			if (IgnoreValidations) {
				return new CustomValidationResult();
			}

			CustomValidationResult result = ValidateMaxLength(value, DataModelSizes.Persons.Title);
			if (result.Validated) {
				result = ValidateNoSpecialCharacters(value);
			}

			return result;
		}

		/// <summary>
		/// Mandatory comes first, so an empty first name yields the mandatory result and the later
		/// checks are skipped. Each following step runs only while result is still validated.
		/// </summary>
		public CustomValidationResult ValidateFirstName(string value) {
			if (IgnoreValidations) {
				return new CustomValidationResult();
			}

			CustomValidationResult result = ValidateMandatory(value);
			if (result.Validated) {
				result = ValidateMaxLength(value, DataModelSizes.Persons.FirstName);
			}

			if (result.Validated) {
				result = ValidateNoSpecialCharacters(value);
			}

			return result;
		}

		public CustomValidationResult ValidateMiddleName(string value) {
			if (IgnoreValidations) {
				return new CustomValidationResult();
			}

			CustomValidationResult result = ValidateMaxLength(value, DataModelSizes.Persons.MiddleName);
			if (result.Validated) {
				result = ValidateNoSpecialCharacters(value);
			}

			return result;
		}

		public CustomValidationResult ValidateLastName(string value) {
			if (IgnoreValidations) {
				return new CustomValidationResult();
			}

			CustomValidationResult result = ValidateMandatory(value);
			if (result.Validated) {
				result = ValidateMaxLength(value, DataModelSizes.Persons.LastName);
			}

			if (result.Validated) {
				result = ValidateNoSpecialCharacters(value);
			}

			return result;
		}

		public CustomValidationResult ValidateSuffix(string value) {
			if (IgnoreValidations) {
				return new CustomValidationResult();
			}

			// Unlike the title and middle name checks, a null suffix returns a default result
			// before ValidateMaxLength and ValidateNoSpecialCharacters ever see it.
			if (value == null) {
				return new CustomValidationResult();
			}

			CustomValidationResult result = ValidateMaxLength(value, DataModelSizes.Persons.Suffix);
			if (result.Validated) {
				result = ValidateNoSpecialCharacters(value);
			}

			return result;
		}

		/// <summary>
		/// Runs the same mandatory, length and character chain as the name checks, followed by a
		/// uniqueness query. idPerson is handed to ExistsPersonNumber together with the current
		/// system's ID and the value.
		/// </summary>
		public CustomValidationResult ValidateNumber(string value, int idPerson) {
			if (IgnoreValidations) {
				return new CustomValidationResult();
			}

			CustomValidationResult result = ValidateMandatory(value);
			if (result.Validated) {
				result = ValidateMaxLength(value, DataModelSizes.Persons.Number);
			}

			if (result.Validated) {
				result = ValidateNoSpecialCharacters(value);
			}

			// The uniqueness query runs only after the cheaper local checks pass, so an empty or
			// malformed number never reaches the service. With no current system loaded it is
			// skipped.
			if (result.Validated) {
				if (ProgramContext.Current.System.CurrentSystem != null && PersonsService.ExistsPersonNumber(ProgramContext.Current.System.CurrentSystem.ID, value, idPerson)) {
					result = new CustomValidationResult(LanguageManager["MESSAGE_PERSON_NUMBER_ALREADY_EXISTS"]);
				}
			}

			return result;
		}

		/// <summary>
		/// The creation time is mandatory, and if that check fails its result is returned as is. A
		/// missing end value, or one equal to DateTime.MinValue, counts as no end and passes.
		/// Otherwise the comparison is strict: a creation time one day after the end fails with the
		/// localized message, while equal times pass.
		/// </summary>
		public CustomValidationResult ValidateCreationDateTime(DateTime? creationValue, DateTime? endValue) {
			if (IgnoreValidations) {
				return new CustomValidationResult();
			}

			CustomValidationResult result = ValidateMandatory(creationValue);
			if (result.Validated) {
				if (!endValue.HasValue) {
					return new CustomValidationResult();
				}

				if (endValue != DateTime.MinValue) {
					if (creationValue > endValue) {
						return new CustomValidationResult(LanguageManager["MENSAGEM_DATA_FIM_MAIOR_DATA_CRIACAO"]);
					}
				}
				else {
					return new CustomValidationResult();
				}
			}

			return result;
		}

		/// <summary>
		/// Makes the same end comparison as ValidateCreationDateTime but does not require a
		/// creation time. If creationValue is null, the lifted &gt; operator yields false, so the
		/// check passes.
		/// </summary>
		public CustomValidationResult ValidateEmployeeValidDateTime(DateTime? creationValue, DateTime? endValue) {
			if (IgnoreValidations) {
				return new CustomValidationResult();
			}

			if (!endValue.HasValue) {
				return new CustomValidationResult();
			}

			if (endValue != DateTime.MinValue) {
				if (creationValue > endValue) {
					return new CustomValidationResult(LanguageManager["MENSAGEM_DATA_FIM_MAIOR_DATA_CRIACAO"]);
				}
			}
			else {
				return new CustomValidationResult();
			}

			return new CustomValidationResult();
		}

		/// <summary>
		/// The address, organization and job fields below only get a length check against their
		/// DataModelSizes.Persons limit, with no mandatory or character check.
		/// </summary>
		public CustomValidationResult ValidateAddressStreet(string value) {
			if (IgnoreValidations) {
				return new CustomValidationResult();
			}

			return ValidateMaxLength(value, DataModelSizes.Persons.AddressStreet);
		}

		public CustomValidationResult ValidateAddressCity(string value) {
			if (IgnoreValidations) {
				return new CustomValidationResult();
			}

			return ValidateMaxLength(value, DataModelSizes.Persons.AddressCity);
		}

		public CustomValidationResult ValidateAddressZipCode(string value) {
			if (IgnoreValidations) {
				return new CustomValidationResult();
			}

			return ValidateMaxLength(value, DataModelSizes.Persons.AddressZipCode);
		}

		public CustomValidationResult ValidateAddressState(string value) {
			if (IgnoreValidations) {
				return new CustomValidationResult();
			}

			return ValidateMaxLength(value, DataModelSizes.Persons.AddressState);
		}

		public CustomValidationResult ValidateAddressCountry(string value) {
			if (IgnoreValidations) {
				return new CustomValidationResult();
			}

			return ValidateMaxLength(value, DataModelSizes.Persons.AddressCountry);
		}

		public CustomValidationResult ValidateOrganization(string value) {
			if (IgnoreValidations) {
				return new CustomValidationResult();
			}

			return ValidateMaxLength(value, DataModelSizes.Persons.Organization);
		}

		public CustomValidationResult ValidateWorkPlace(string value) {
			if (IgnoreValidations) {
				return new CustomValidationResult();
			}

			return ValidateMaxLength(value, DataModelSizes.Persons.WorkPlace);
		}

		public CustomValidationResult ValidateProfession(string value) {
			if (IgnoreValidations) {
				return new CustomValidationResult();
			}

			return ValidateMaxLength(value, DataModelSizes.Persons.Profession);
		}

		public CustomValidationResult ValidateDepartment(string value) {
			if (IgnoreValidations) {
				return new CustomValidationResult();
			}

			return ValidateMaxLength(value, DataModelSizes.Persons.Department);
		}

		public CustomValidationResult ValidateOffice(string value) {
			if (IgnoreValidations) {
				return new CustomValidationResult();
			}

			return ValidateMaxLength(value, DataModelSizes.Persons.Office);
		}

		/// <summary>
		/// Notes have no length limit here; only the special character check runs.
		/// </summary>
		public CustomValidationResult ValidateNotes(string value) {
			if (IgnoreValidations) {
				return new CustomValidationResult();
			}

			return ValidateNoSpecialCharacters(value);
		}

		public CustomValidationResult ValidateEmail(string value) {
			if (IgnoreValidations) {
				return new CustomValidationResult();
			}

			CustomValidationResult result = ValidateMaxLength(value, DataModelSizes.Persons.Email);
			if (result.Validated) {
				// The address format is checked only for non-empty text, so a null or empty e-mail
				// passes as long as ValidateMaxLength accepts it.
				if (!String.IsNullOrEmpty(value)) {
					result = ValidateEmailAddress(value);
				}
			}

			return result;
		}

		/// <summary>
		/// Phone and fax use the general special character check, not the ValidatePhoneNumber check
		/// that SystemValidator applies to the customer phone.
		/// </summary>
		public CustomValidationResult ValidatePhone(string value) {
			if (IgnoreValidations) {
				return new CustomValidationResult();
			}

			CustomValidationResult result = ValidateMaxLength(value, DataModelSizes.Persons.Phone);
			if (result.Validated) {
				result = ValidateNoSpecialCharacters(value);
			}

			return result;
		}

		public CustomValidationResult ValidateWorkFax(string value) {
			if (IgnoreValidations) {
				return new CustomValidationResult();
			}

			CustomValidationResult result = ValidateMaxLength(value, DataModelSizes.Persons.WorkFax);
			if (result.Validated) {
				result = ValidateNoSpecialCharacters(value);
			}

			return result;
		}

		/// <summary>
		/// Runs the field checks in a fixed order, first name before title, and returns the first
		/// failing result. Fields after that one are not checked, so a card with several errors
		/// reports only one. Each field check also tests IgnoreValidations, so the early return
		/// here only saves the calls.
		/// </summary>
		public CustomValidationResult ValidateCard(Person value, InformationCardMode mode, bool ignoreNumberForImport = false) {
			if (IgnoreValidations) {
				return new CustomValidationResult();
			}

			CustomValidationResult result = ValidateFirstName(value.FirstName);
			if (result.Validated) {
				result = ValidateTitle(value.Title);
			}

			if (result.Validated) {
				result = ValidateMiddleName(value.MiddleName);
			}

			if (result.Validated) {
				result = ValidateLastName(value.LastName);
			}

			if (result.Validated) {
				result = ValidateSuffix(value.Suffix);
			}

			if (result.Validated) {
				// With ignoreNumberForImport set, the number is not checked at all. In Create mode
				// the full ValidateNumber chain runs. In any other mode only the uniqueness query
				// runs, so an empty or over-long number is not reported by this branch.
				if (!ignoreNumberForImport) {
					if (mode == InformationCardMode.Create) {
						result = ValidateNumber(value.Number, value.ID);
					}
					else {
						if (PersonsService.ExistsPersonNumber(ProgramContext.Current.System.CurrentSystem.ID, value.Number, value.ID)) {
							result = new CustomValidationResult(LanguageManager["MESSAGE_PERSON_NUMBER_ALREADY_EXISTS"]);
						}
					}
				}
			}

			if (result.Validated) {
				// The person's EmployeeValidDateTime serves as the end value for both date checks.
				result = ValidateCreationDateTime(value.CreationDateTime, value.EmployeeValidDateTime);
			}

			if (result.Validated) {
				result = ValidateEmployeeValidDateTime(value.CreationDateTime, value.EmployeeValidDateTime);
			}

			if (result.Validated) {
				result = ValidateAddressStreet(value.AddressStreet);
			}

			if (result.Validated) {
				result = ValidateAddressCity(value.AddressCity);
			}

			if (result.Validated) {
				result = ValidateAddressZipCode(value.AddressZipCode);
			}

			if (result.Validated) {
				result = ValidateAddressState(value.AddressState);
			}

			if (result.Validated) {
				result = ValidateAddressCountry(value.AddressCountry);
			}

			if (result.Validated) {
				result = ValidateOrganization(value.Organization);
			}

			if (result.Validated) {
				result = ValidateWorkPlace(value.WorkPlace);
			}

			if (result.Validated) {
				result = ValidateProfession(value.Profession);
			}

			if (result.Validated) {
				result = ValidateDepartment(value.Department);
			}

			if (result.Validated) {
				result = ValidateOffice(value.Office);
			}

			if (result.Validated) {
				result = ValidateNotes(value.Notes);
			}

			if (result.Validated) {
				result = ValidatePhone(value.Phone);
			}

			if (result.Validated) {
				result = ValidateWorkFax(value.WorkFax);
			}

			if (result.Validated) {
				result = ValidateEmail(value.Email);
			}

			return result;
		}
	}
}
