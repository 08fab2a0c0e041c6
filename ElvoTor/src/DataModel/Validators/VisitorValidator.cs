/*
 * Validates a visitor's Person record field by field: length limits from DataModelSizes.Persons,
 * mandatory and character rules, email, phone and fax formats, a per-system uniqueness check on
 * the person number, and the order of the creation, check-in and check-out times. Each field
 * method returns a passing result at once when the inherited IgnoreValidations flag is set.
 * Otherwise it chains base-class checks so that each one runs only while the result still passes.
 * ValidateCard runs the field methods in a fixed order and returns the first failure. The person
 * service for the number lookup is resolved lazily into a static field shared by all instances.
 */
namespace ElvoTor.DataModel.Validators
{
    /// <summary>
    /// The class has no instance fields of its own. Every method reads the inherited
    /// IgnoreValidations flag and LanguageManager, so its results depend on how the base instance
    /// is set up.
    /// </summary>
    public class VisitorValidator : ElvoTor.DataModel.Validators.Base.BaseEntityValidator
    {
        /// <summary>
        /// Static cache of the person service, shared by every instance. Once it holds a non-null
        /// service it is reused and never reset.
        /// </summary>
        private static ElvoTor.Services.Interfaces.IPersonsService personsService;
        public VisitorValidator()
        {
        }
        /// <summary>
        /// Resolves the service on the first access that needs a number lookup, so constructing a
        /// validator does not touch the service locator. If the locator returns null, the field
        /// stays null and the lookup is repeated on the next access.
        /// </summary>
        private static ElvoTor.Services.Interfaces.IPersonsService PersonsService
        {
            get
            {
                if (personsService == null)
                {
                    personsService = ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.IPersonsService>();
                }

                return personsService;
            }
        }
        /// <summary>
        /// Title is optional. There is no mandatory check, only the Persons.Title length limit
        /// followed by the special-character rule, which runs only if the length passes.
        /// </summary>
        public ElvoTor.DataModel.Validators.DataModel.CustomValidationResult ValidateTitle(string value)
        {
            // When validations are switched off, the method returns a fresh default result without
            // looking at the value, and callers here treat that as a pass. Every other field
            // method starts the same way.
            if (IgnoreValidations)
            {
                return new ElvoTor.DataModel.Validators.DataModel.CustomValidationResult();
            }
            ElvoTor.DataModel.Validators.DataModel.CustomValidationResult result = ValidateMaxLength(value, ElvoTor.DataModel.Sizes.DataModelSizes.Persons.Title);
            if (result.Validated)
            {
                result = ValidateNoSpecialCharacters(value);
            }
            return result;
        }
        /// <summary>
        /// First name must be present. The checks run in the order mandatory, length, characters,
        /// and each runs only while the earlier ones pass. So an empty value reports the mandatory
        /// failure rather than a length or character one.
        /// </summary>
        public ElvoTor.DataModel.Validators.DataModel.CustomValidationResult ValidateFirstName(string value)
        {
            if (IgnoreValidations)
            {
                return new ElvoTor.DataModel.Validators.DataModel.CustomValidationResult();
            }
            ElvoTor.DataModel.Validators.DataModel.CustomValidationResult result = ValidateMandatory(value);
            if (result.Validated)
            {
                result = ValidateMaxLength(value, ElvoTor.DataModel.Sizes.DataModelSizes.Persons.FirstName);
            }
            if (result.Validated)
            {
                result = ValidateNoSpecialCharacters(value);
            }
            return result;
        }
        /// <summary>
        /// Middle name is optional and uses the same length-then-characters chain as the title,
        /// with its own size limit.
        /// </summary>
        public ElvoTor.DataModel.Validators.DataModel.CustomValidationResult ValidateMiddleName(string value)
        {
            if (IgnoreValidations)
            {
                return new ElvoTor.DataModel.Validators.DataModel.CustomValidationResult();
            }
            ElvoTor.DataModel.Validators.DataModel.CustomValidationResult result = ValidateMaxLength(value, ElvoTor.DataModel.Sizes.DataModelSizes.Persons.MiddleName);
            if (result.Validated)
            {
                result = ValidateNoSpecialCharacters(value);
            }
            return result;
        }
        /// <summary>
        /// Last name uses the same mandatory, length, characters chain as the first name, with the
        /// Persons.LastName limit.
        /// </summary>
        public ElvoTor.DataModel.Validators.DataModel.CustomValidationResult ValidateLastName(string value)
        {
            if (IgnoreValidations)
            {
                return new ElvoTor.DataModel.Validators.DataModel.CustomValidationResult();
            }
            ElvoTor.DataModel.Validators.DataModel.CustomValidationResult result = ValidateMandatory(value);
            if (result.Validated)
            {
                result = ValidateMaxLength(value, ElvoTor.DataModel.Sizes.DataModelSizes.Persons.LastName);
            }
            if (result.Validated)
            {
                result = ValidateNoSpecialCharacters(value);
            }
            return result;
        }
        public ElvoTor.DataModel.Validators.DataModel.CustomValidationResult ValidateSuffix(string value)
        {
            if (IgnoreValidations)
            {
                return new ElvoTor.DataModel.Validators.DataModel.CustomValidationResult();
            }
            // A null suffix passes at once, before any base check sees it. An empty string is not
            // caught here and goes on to the length and character checks.
            if ((value == null))
            {
                return new ElvoTor.DataModel.Validators.DataModel.CustomValidationResult();
            }
            ElvoTor.DataModel.Validators.DataModel.CustomValidationResult result = ValidateMaxLength(value, ElvoTor.DataModel.Sizes.DataModelSizes.Persons.Suffix);
            if (result.Validated)
            {
                result = ValidateNoSpecialCharacters(value);
            }
            return result;
        }
        /// <summary>
        /// Checks a person number's form and then its uniqueness. idPerson is handed to the
        /// existence query together with the current system's ID and the number.
        /// </summary>
        public ElvoTor.DataModel.Validators.DataModel.CustomValidationResult ValidateNumber(string value, int idPerson)
        {
            if (IgnoreValidations)
            {
                return new ElvoTor.DataModel.Validators.DataModel.CustomValidationResult();
            }
            // Mandatory, length and character checks run first, in that order, so the service is
            // queried only for a number that passed all three.
            ElvoTor.DataModel.Validators.DataModel.CustomValidationResult result = ValidateMandatory(value);
            if (result.Validated)
            {
                result = ValidateMaxLength(value, ElvoTor.DataModel.Sizes.DataModelSizes.Persons.Number);
            }
            if (result.Validated)
            {
                result = ValidateNoSpecialCharacters(value);
            }
            if (result.Validated)
            {
                // The uniqueness lookup runs only when a current system is set; with none, a
                // number that passes the format checks is accepted. The null test comes first, so
                // the ID is never read from a missing system, and the short-circuit means the
                // service is resolved only when a system exists.
                if (ElvoTor.Context.ProgramContext.Current.System.CurrentSystem != null && PersonsService.ExistsPersonNumber(ElvoTor.Context.ProgramContext.Current.System.CurrentSystem.ID, value, idPerson))
                {
                    // A number the service reports as existing replaces the passing result with a
                    // failure carrying the LanguageManager entry PM096.
                    result = new ElvoTor.DataModel.Validators.DataModel.CustomValidationResult(LanguageManager["PM096"]);
                }
            }
            return result;
        }
        /// <summary>
        /// Requires a creation time and checks that it is not later than the check-in time or the
        /// check-out time. A time equal to DateTime.MinValue is treated like an absent one and
        /// skipped. Equal times pass because the comparisons are strict.
        /// </summary>
        public ElvoTor.DataModel.Validators.DataModel.CustomValidationResult ValidateCreationDateTime(System.Nullable<System.DateTime> creationValue, System.Nullable<System.DateTime> inValue, System.Nullable<System.DateTime> outValue)
        {
            if (IgnoreValidations)
            {
                return new ElvoTor.DataModel.Validators.DataModel.CustomValidationResult();
            }
            // This result gates both ordering checks. If it fails, it is returned unchanged at the
            // end.
            ElvoTor.DataModel.Validators.DataModel.CustomValidationResult result = ValidateMandatory(creationValue);
            // Scratch variables, reused for every nullable comparison in this method.
            System.Nullable<System.DateTime> nullable3;
            System.DateTime notSetDateTime;
            System.Nullable<System.DateTime> nullable5;
            if (result.Validated)
            {
                if (inValue.HasValue)
                {
                    nullable3 = inValue;
                    notSetDateTime = System.DateTime.MinValue;
                    // inValue is known to have a value here, so this test reduces to inValue not
                    // being DateTime.MinValue.
                    if ((nullable3.HasValue ? (nullable3.GetValueOrDefault() != notSetDateTime) : true))
                    {
                        nullable3 = creationValue;
                        nullable5 = inValue;
                        // The lifted comparison is false if either side is null, so a missing
                        // creation time raises no ordering error here. Example: creation 10:00 and
                        // check-in 09:30 makes creation greater than in, so PM097 is returned.
                        // Creation and check-in both at 09:30 pass.
                        if ((nullable3.HasValue & nullable5.HasValue ? nullable3.GetValueOrDefault() > nullable5.GetValueOrDefault() : false))
                        {
                            // This returns directly, so the check-out comparison below is not
                            // reached once this rule fails.
                            return new ElvoTor.DataModel.Validators.DataModel.CustomValidationResult(LanguageManager["PM097"]);
                        }
                    }
                }
            }
            // The same rule is applied against the check-out time but reports PM098. It runs only
            // after the check-in comparison passed or was skipped.
            if (result.Validated)
            {
                if (outValue.HasValue)
                {
                    nullable5 = outValue;
                    notSetDateTime = System.DateTime.MinValue;
                    if ((nullable5.HasValue ? (nullable5.GetValueOrDefault() != notSetDateTime) : true))
                    {
                        nullable5 = creationValue;
                        nullable3 = outValue;
                        // Example: creation 12:00 and check-out 11:00 fails with PM098. A
                        // check-out equal to DateTime.MinValue never reaches this line, because
                        // the test above skips it.
                        if ((nullable5.HasValue & nullable3.HasValue ? nullable5.GetValueOrDefault() > nullable3.GetValueOrDefault() : false))
                        {
                            return new ElvoTor.DataModel.Validators.DataModel.CustomValidationResult(LanguageManager["PM098"]);
                        }
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// The address, organization, workplace, profession, department and office methods below
        /// only apply their Persons size constant. No mandatory, character or format rule applies
        /// to these fields.
        /// </summary>
        public ElvoTor.DataModel.Validators.DataModel.CustomValidationResult ValidateAddressStreet(string value)
        {
            if (IgnoreValidations)
            {
                return new ElvoTor.DataModel.Validators.DataModel.CustomValidationResult();
            }
            return ValidateMaxLength(value, ElvoTor.DataModel.Sizes.DataModelSizes.Persons.AddressStreet);
        }
        public ElvoTor.DataModel.Validators.DataModel.CustomValidationResult ValidateAddressCity(string value)
        {
            if (IgnoreValidations)
            {
                return new ElvoTor.DataModel.Validators.DataModel.CustomValidationResult();
            }
            return ValidateMaxLength(value, ElvoTor.DataModel.Sizes.DataModelSizes.Persons.AddressCity);
        }
        public ElvoTor.DataModel.Validators.DataModel.CustomValidationResult ValidateAddressZipCode(string value)
        {
            if (IgnoreValidations)
            {
                return new ElvoTor.DataModel.Validators.DataModel.CustomValidationResult();
            }
            return ValidateMaxLength(value, ElvoTor.DataModel.Sizes.DataModelSizes.Persons.AddressZipCode);
        }
        public ElvoTor.DataModel.Validators.DataModel.CustomValidationResult ValidateAddressState(string value)
        {
            if (IgnoreValidations)
            {
                return new ElvoTor.DataModel.Validators.DataModel.CustomValidationResult();
            }
            return ValidateMaxLength(value, ElvoTor.DataModel.Sizes.DataModelSizes.Persons.AddressState);
        }
        public ElvoTor.DataModel.Validators.DataModel.CustomValidationResult ValidateAddressCountry(string value)
        {
            if (IgnoreValidations)
            {
                return new ElvoTor.DataModel.Validators.DataModel.CustomValidationResult();
            }
            return ValidateMaxLength(value, ElvoTor.DataModel.Sizes.DataModelSizes.Persons.AddressCountry);
        }
        public ElvoTor.DataModel.Validators.DataModel.CustomValidationResult ValidateOrganization(string value)
        {
            if (IgnoreValidations)
            {
                return new ElvoTor.DataModel.Validators.DataModel.CustomValidationResult();
            }
            return ValidateMaxLength(value, ElvoTor.DataModel.Sizes.DataModelSizes.Persons.Organization);
        }
        public ElvoTor.DataModel.Validators.DataModel.CustomValidationResult ValidateWorkPlace(string value)
        {
            if (IgnoreValidations)
            {
                return new ElvoTor.DataModel.Validators.DataModel.CustomValidationResult();
            }
            return ValidateMaxLength(value, ElvoTor.DataModel.Sizes.DataModelSizes.Persons.WorkPlace);
        }
        public ElvoTor.DataModel.Validators.DataModel.CustomValidationResult ValidateProfession(string value)
        {
            if (IgnoreValidations)
            {
                return new ElvoTor.DataModel.Validators.DataModel.CustomValidationResult();
            }
            return ValidateMaxLength(value, ElvoTor.DataModel.Sizes.DataModelSizes.Persons.Profession);
        }
        public ElvoTor.DataModel.Validators.DataModel.CustomValidationResult ValidateDepartment(string value)
        {
            if (IgnoreValidations)
            {
                return new ElvoTor.DataModel.Validators.DataModel.CustomValidationResult();
            }
            return ValidateMaxLength(value, ElvoTor.DataModel.Sizes.DataModelSizes.Persons.Department);
        }
        public ElvoTor.DataModel.Validators.DataModel.CustomValidationResult ValidateOffice(string value)
        {
            if (IgnoreValidations)
            {
                return new ElvoTor.DataModel.Validators.DataModel.CustomValidationResult();
            }
            return ValidateMaxLength(value, ElvoTor.DataModel.Sizes.DataModelSizes.Persons.Office);
        }
        /// <summary>
        /// Notes get no length limit here, only the special-character rule.
        /// </summary>
        public ElvoTor.DataModel.Validators.DataModel.CustomValidationResult ValidateNotes(string value)
        {
            if (IgnoreValidations)
            {
                return new ElvoTor.DataModel.Validators.DataModel.CustomValidationResult();
            }
            return ValidateNoSpecialCharacters(value);
        }
        /// <summary>
        /// Requires a check-in time. A check-in earlier than the creation time fails with the same
        /// PM097 entry used by ValidateCreationDateTime, and a check-out earlier than the check-in
        /// fails with PM099. A creation or check-out equal to DateTime.MinValue counts as not set.
        /// </summary>
        public ElvoTor.DataModel.Validators.DataModel.CustomValidationResult ValidateVisitorInDateTime(System.Nullable<System.DateTime> creationValue, System.Nullable<System.DateTime> inValue, System.Nullable<System.DateTime> outValue)
        {
            if (IgnoreValidations)
            {
                return new ElvoTor.DataModel.Validators.DataModel.CustomValidationResult();
            }
            ElvoTor.DataModel.Validators.DataModel.CustomValidationResult result = ValidateMandatory(inValue);
            System.Nullable<System.DateTime> nullable3;
            System.DateTime notSetDateTime;
            System.Nullable<System.DateTime> nullable5;
            if (result.Validated)
            {
                if (creationValue.HasValue)
                {
                    nullable3 = creationValue;
                    notSetDateTime = System.DateTime.MinValue;
                    if ((nullable3.HasValue ? (nullable3.GetValueOrDefault() != notSetDateTime) : true))
                    {
                        nullable3 = creationValue;
                        nullable5 = inValue;
                        // Example: creation 08:00 and check-in 07:45 returns PM097 before the
                        // check-out is looked at.
                        if ((nullable3.HasValue & nullable5.HasValue ? nullable3.GetValueOrDefault() > nullable5.GetValueOrDefault() : false))
                        {
                            return new ElvoTor.DataModel.Validators.DataModel.CustomValidationResult(LanguageManager["PM097"]);
                        }
                    }
                }
            }
            if (result.Validated)
            {
                // A missing check-out ends the method with a fresh passing result instead of the
                // current one. Both are passing at this point, since a failure would have skipped
                // this block.
                if (!outValue.HasValue)
                {
                    return new ElvoTor.DataModel.Validators.DataModel.CustomValidationResult();
                }
                nullable5 = outValue;
                notSetDateTime = System.DateTime.MinValue;
                if ((nullable5.HasValue ? (nullable5.GetValueOrDefault() != notSetDateTime) : true))
                {
                    nullable5 = outValue;
                    nullable3 = inValue;
                    // Example: check-in 14:00 and check-out 13:30 makes out less than in, so PM099
                    // is returned. Equal times pass.
                    if ((nullable5.HasValue & nullable3.HasValue ? nullable5.GetValueOrDefault() < nullable3.GetValueOrDefault() : false))
                    {
                        return new ElvoTor.DataModel.Validators.DataModel.CustomValidationResult(LanguageManager["PM099"]);
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Check-out is optional. When present, it must not precede the creation time (PM098) or
        /// the check-in time (PM099). Unlike the check-in method, it requires neither a creation
        /// nor a check-in value and starts from a default result instead of a mandatory check.
        /// </summary>
        public ElvoTor.DataModel.Validators.DataModel.CustomValidationResult ValidateVisitorOutDateTime(System.Nullable<System.DateTime> creationValue, System.Nullable<System.DateTime> inValue, System.Nullable<System.DateTime> outValue)
        {
            if (IgnoreValidations)
            {
                return new ElvoTor.DataModel.Validators.DataModel.CustomValidationResult();
            }
            ElvoTor.DataModel.Validators.DataModel.CustomValidationResult result = new ElvoTor.DataModel.Validators.DataModel.CustomValidationResult();
            if (!outValue.HasValue)
            {
                return result;
            }
            System.Nullable<System.DateTime> nullable3;
            System.DateTime notSetDateTime;
            System.Nullable<System.DateTime> nullable5;
            if (creationValue.HasValue)
            {
                nullable3 = creationValue;
                notSetDateTime = System.DateTime.MinValue;
                if ((nullable3.HasValue ? (nullable3.GetValueOrDefault() != notSetDateTime) : true))
                {
                    nullable3 = outValue;
                    notSetDateTime = System.DateTime.MinValue;
                    // outValue was already tested for a value on entry, so this test only excludes
                    // DateTime.MinValue. A MinValue check-out skips both ordering rules in this
                    // method.
                    if ((nullable3.HasValue ? (nullable3.GetValueOrDefault() != notSetDateTime) : true))
                    {
                        nullable3 = creationValue;
                        nullable5 = outValue;
                        if ((nullable3.HasValue & nullable5.HasValue ? nullable3.GetValueOrDefault() > nullable5.GetValueOrDefault() : false))
                        {
                            return new ElvoTor.DataModel.Validators.DataModel.CustomValidationResult(LanguageManager["PM098"]);
                        }
                    }
                }
            }
            // The result is still the default passing one at this point. The earlier failure returned
            // directly, so this guard does not depend on it.
            if (result.Validated)
            {
                // The check-in comparison needs both a real check-in and a real check-out. A null
                // or MinValue check-in leaves the result passing.
                if (inValue.HasValue)
                {
                    nullable5 = inValue;
                    notSetDateTime = System.DateTime.MinValue;
                    if ((nullable5.HasValue ? (nullable5.GetValueOrDefault() != notSetDateTime) : true))
                    {
                        nullable5 = outValue;
                        notSetDateTime = System.DateTime.MinValue;
                        if ((nullable5.HasValue ? (nullable5.GetValueOrDefault() != notSetDateTime) : true))
                        {
                            nullable5 = outValue;
                            nullable3 = inValue;
                            if ((nullable5.HasValue & nullable3.HasValue ? nullable5.GetValueOrDefault() < nullable3.GetValueOrDefault() : false))
                            {
                                return new ElvoTor.DataModel.Validators.DataModel.CustomValidationResult(LanguageManager["PM099"]);
                            }
                        }
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// The length limit is checked first. The address format is checked only for a non-empty
        /// value, so a null or empty email is never passed to ValidateEmailAddress.
        /// </summary>
        public ElvoTor.DataModel.Validators.DataModel.CustomValidationResult ValidateEmail(string value)
        {
            if (IgnoreValidations)
            {
                return new ElvoTor.DataModel.Validators.DataModel.CustomValidationResult();
            }
            ElvoTor.DataModel.Validators.DataModel.CustomValidationResult result = ValidateMaxLength(value, ElvoTor.DataModel.Sizes.DataModelSizes.Persons.Email);
            if (result.Validated)
            {
                if (!string.IsNullOrEmpty(value))
                {
                    result = ValidateEmailAddress(value);
                }
            }
            return result;
        }
        /// <summary>
        /// Phone and work fax follow one pattern: the length limit, then a base-class format check
        /// for that kind of number. Unlike email, the value reaches the format check even when
        /// empty, so that check decides whether an empty value is allowed.
        /// </summary>
        public ElvoTor.DataModel.Validators.DataModel.CustomValidationResult ValidatePhone(string value)
        {
            if (IgnoreValidations)
            {
                return new ElvoTor.DataModel.Validators.DataModel.CustomValidationResult();
            }
            ElvoTor.DataModel.Validators.DataModel.CustomValidationResult result = ValidateMaxLength(value, ElvoTor.DataModel.Sizes.DataModelSizes.Persons.Phone);
            if (result.Validated)
            {
                result = ValidatePhoneNumber(value);
            }
            return result;
        }
        /// <summary>
        /// This matches ValidatePhone, with the WorkFax size limit and ValidateFax as the format
        /// check.
        /// </summary>
        public ElvoTor.DataModel.Validators.DataModel.CustomValidationResult ValidateWorkFax(string value)
        {
            if (IgnoreValidations)
            {
                return new ElvoTor.DataModel.Validators.DataModel.CustomValidationResult();
            }
            ElvoTor.DataModel.Validators.DataModel.CustomValidationResult result = ValidateMaxLength(value, ElvoTor.DataModel.Sizes.DataModelSizes.Persons.WorkFax);
            if (result.Validated)
            {
                result = ValidateFax(value);
            }
            return result;
        }
        /// <summary>
        /// Validates a whole person in a fixed order and returns the first failing result, or the
        /// last passing one. When validations are on, value must not be null, because its
        /// properties are read without a check. The order decides which error is shown when several
        /// fields are wrong. For example, an empty first name is reported before an over-long
        /// title, because the first name is checked first.
        /// </summary>
        public ElvoTor.DataModel.Validators.DataModel.CustomValidationResult ValidateCard(ElvoTor.DataModel.Person value, ElvoTor.Types.UI.InformationCardMode mode, bool ignoreNumberForImport = false)
        {
            if (IgnoreValidations)
            {
                return new ElvoTor.DataModel.Validators.DataModel.CustomValidationResult();
            }
            ElvoTor.DataModel.Validators.DataModel.CustomValidationResult result = ValidateFirstName(value.FirstName);
            if (result.Validated)
            {
                result = ValidateTitle(value.Title);
            }
            if (result.Validated)
            {
                result = ValidateMiddleName(value.MiddleName);
            }
            if (result.Validated)
            {
                result = ValidateLastName(value.LastName);
            }
            if (result.Validated)
            {
                result = ValidateSuffix(value.Suffix);
            }
            // ignoreNumberForImport skips every number check, both form and uniqueness, and leaves
            // the other card checks unchanged.
            if ((result.Validated && !ignoreNumberForImport))
            {
                // In Create mode, the number gets the full ValidateNumber chain. In every other
                // mode only the uniqueness lookup runs, so a number that is empty, too long or has
                // special characters is not rejected here.
                if (mode == ElvoTor.Types.UI.InformationCardMode.Create)
                {
                    result = ValidateNumber(value.Number, value.ID);
                }
                else
                {
                    // As in ValidateNumber, the lookup is skipped when no current system is set,
                    // and value.ID is passed along with the number.
                    if (ElvoTor.Context.ProgramContext.Current.System.CurrentSystem != null)
                    {
                        if (PersonsService.ExistsPersonNumber(ElvoTor.Context.ProgramContext.Current.System.CurrentSystem.ID, value.Number, value.ID))
                        {
                            result = new ElvoTor.DataModel.Validators.DataModel.CustomValidationResult(LanguageManager["PM096"]);
                        }
                    }
                }
            }
            // The three time methods get the same three values and overlap.
            // ValidateCreationDateTime skips a check-in equal to DateTime.MinValue, but
            // ValidateVisitorInDateTime does not. So a real creation time with a MinValue check-in
            // passes the first method and then fails the second with PM097, provided its mandatory
            // check accepts that value.
            if (result.Validated)
            {
                result = ValidateCreationDateTime(value.CreationDateTime, value.VisitorInDateTime, value.VisitorOutDateTime);
            }
            if (result.Validated)
            {
                result = ValidateVisitorInDateTime(value.CreationDateTime, value.VisitorInDateTime, value.VisitorOutDateTime);
            }
            if (result.Validated)
            {
                result = ValidateVisitorOutDateTime(value.CreationDateTime, value.VisitorInDateTime, value.VisitorOutDateTime);
            }
            // The remaining fields get only length, character or format checks. They run in
            // address, work, notes and contact order, with email checked last.
            if (result.Validated)
            {
                result = ValidateAddressStreet(value.AddressStreet);
            }
            if (result.Validated)
            {
                result = ValidateAddressCity(value.AddressCity);
            }
            if (result.Validated)
            {
                result = ValidateAddressZipCode(value.AddressZipCode);
            }
            if (result.Validated)
            {
                result = ValidateAddressState(value.AddressState);
            }
            if (result.Validated)
            {
                result = ValidateAddressCountry(value.AddressCountry);
            }
            if (result.Validated)
            {
                result = ValidateOrganization(value.Organization);
            }
            if (result.Validated)
            {
                result = ValidateWorkPlace(value.WorkPlace);
            }
            if (result.Validated)
            {
                result = ValidateProfession(value.Profession);
            }
            if (result.Validated)
            {
                result = ValidateDepartment(value.Department);
            }
            if (result.Validated)
            {
                result = ValidateOffice(value.Office);
            }
            if (result.Validated)
            {
                result = ValidateNotes(value.Notes);
            }
            if (result.Validated)
            {
                result = ValidatePhone(value.Phone);
            }
            if (result.Validated)
            {
                result = ValidateWorkFax(value.WorkFax);
            }
            if (result.Validated)
            {
                result = ValidateEmail(value.Email);
            }
            return result;
        }
    }
}
