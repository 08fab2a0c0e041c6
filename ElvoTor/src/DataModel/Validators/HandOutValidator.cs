/*
 * Checks a hand-out record before it is saved: the key, the person receiving it, and the hand-out
 * and hand-in times. ValidateCard runs the checks in order and stops at the first failure, because
 * each step's Validated flag decides whether the next step runs. The person checks look people up
 * through services fetched from ServiceLocator, so the employees, users and visitors services must
 * be registered there. Every public method returns a passing result at once when the inherited
 * IgnoreValidations flag is set.
 */
using ElvoTor.DataModel.Validators.Base;
using ElvoTor.DataModel.Validators.DataModel;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.HandOutIn;
using ElvoTor.Utils.DependencyInjection;
using System;

namespace ElvoTor.DataModel.Validators
{
    public class HandOutValidator : BaseEntityValidator
    {
        #region Constructor

        public HandOutValidator() : base()
        {

        }

        #endregion

        #region Methods

        /// <summary>
        /// Fails with the key-mandatory message when no key type is chosen or the key ID is zero or
        /// negative. The ID is checked only after the type passes, so either fault gives the same
        /// single message.
        /// </summary>
        public CustomValidationResult ValidateKey(HandOutKeyType keyType, int idKey)
        {
            if (IgnoreValidations)
                return new CustomValidationResult();

            CustomValidationResult result = new CustomValidationResult();

            if (keyType == HandOutKeyType.None)
                result = new CustomValidationResult(LanguageManager["msgHandOutsKeyIsMandatory"]);

            if (result.Validated)
            {
                if (idKey <= 0)
                    result = new CustomValidationResult(LanguageManager["msgHandOutsKeyIsMandatory"]);
            }

            return result;
        }

        /// <summary>
        /// Requires a person type and a positive person ID. For a C key handed to an employee, it
        /// then looks up the employee's linked user and enforces that a user holds at most one C
        /// key.
        /// </summary>
        public CustomValidationResult ValidatePerson(int idSystem, HandOutPersonType personType, int idPerson, HandOutOperation operation, HandOutKeyType keyType, int idKey)
        {
            if (IgnoreValidations)
                return new CustomValidationResult();

            CustomValidationResult result = new CustomValidationResult();

            if (personType == HandOutPersonType.None)
                result = new CustomValidationResult(LanguageManager["msgHandOutsPersonIsMandatory"]);

            if (result.Validated)
            {
                if (idPerson <= 0)
                    result = new CustomValidationResult(LanguageManager["msgHandOutsPersonIsMandatory"]);
            }

            if (result.Validated && keyType == HandOutKeyType.CKey && personType == HandOutPersonType.Employee)
            {
                var employee = ServiceLocator.Current.GetService<IEmployeesService>().GetEmployeeByID(idSystem, idPerson);

                // An employee ID that matches no record is reported as a missing person and
                // returns at once.
                if (employee == null)
                    return new CustomValidationResult(LanguageManager["msgHandOutsPersonIsMandatory"]);

                int idUser = employee.IDUser;

                // An employee with IDUser 0 has no linked user, so the C-key rule is skipped and
                // the result stays passing.
                if (idUser != 0)
                {
                    User cliqUser = ServiceLocator.Current.GetService<IUsersService>().GetUserByID(idSystem, idUser);

                    if (cliqUser.IDCKey != 0)
                    {
                        // When editing, the user may keep the key already assigned: with IDCKey 7,
                        // editing a hand-out for key 7 passes while key 8 fails.
                        if (operation == HandOutOperation.Edit)
                        {
                            if (cliqUser.IDCKey != 0)
                            {
                                if (cliqUser.IDCKey != idKey)
                                    return new CustomValidationResult(LanguageManager["msgHandOutUserHasCKey"]);
                            }
                        }

                        // A new hand-out is refused whenever the user already holds any C key.
                        if (operation == HandOutOperation.New)
                        {
                            if (cliqUser.IDCKey != 0)
                                return new CustomValidationResult(LanguageManager["msgHandOutUserHasCKey"]);
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Runs four checks in turn, each only if the previous one passed. The hand-out time must
        /// be present, and the creation time must not be after it. The person must be valid and
        /// still valid at that time. The hand-in time must not be before the hand-out time.
        /// </summary>
        public CustomValidationResult ValidateHandOutDateTime(int idSystem, DateTime? handOutDateTime, HandOutPersonType personType, int idPerson, DateTime? creationDateTime, DateTime? handInDateTime, HandOutOperation operation, HandOutKeyType keyType, int idKey)
        {
            if (IgnoreValidations)
                return new CustomValidationResult();

            CustomValidationResult result = this.ValidateMandatory(handOutDateTime);

            if (result.Validated)
            {
                // A lifted comparison of nullable dates is false when either side is null, so a
                // missing creation time passes. Creation at 10:00 with hand-out at 09:00 fails.
                if (creationDateTime > handOutDateTime)
                    result = new CustomValidationResult(LanguageManager["msgHandOutsCreationIntoHandOutDateTimeMessage"]);
            }

            if (result.Validated)
            {
                result = ValidatePerson(idSystem, personType, idPerson, operation, keyType, idKey);

                if(result.Validated)
                {
                    Person person = null;

                    // Users are looked up through the employees service, the same as employees, so
                    // both types read the employee validity date below.
                    if (personType == HandOutPersonType.User)
                        person = ServiceLocator.Current.GetService<IEmployeesService>().GetEmployeeByID(idSystem, idPerson);

                    if (personType == HandOutPersonType.Employee)
                        person = ServiceLocator.Current.GetService<IEmployeesService>().GetEmployeeByID(idSystem, idPerson);

                    if (personType == HandOutPersonType.Visitor)
                        person = ServiceLocator.Current.GetService<IVisitorsService>().GetVisitorByID(idSystem, idPerson);

                    // An unknown person, or a type that matches none of the three branches, leaves
                    // person null and fails here. The later date checks require a person, so they
                    // cannot overwrite this failure.
                    if (person == null)
                        result = new CustomValidationResult(LanguageManager["msgHandOutsPersonIsMandatory"]);

                    if (person != null && (personType == HandOutPersonType.Employee || personType == HandOutPersonType.User))
                    {
                        // A null or MinValue validity date means no limit. Otherwise a hand-out
                        // after that date fails, for example valid until the 31st and handed out
                        // on the 1st of the next month.
                        if(person.EmployeeValidDateTime != null && person.EmployeeValidDateTime != DateTime.MinValue)
                        {
                            if (handOutDateTime > person.EmployeeValidDateTime)
                                result = new CustomValidationResult(LanguageManager["msgHandOutsHandOutDateMessage"]);
                        }
                    }

                    if (person != null && personType == HandOutPersonType.Visitor)
                    {
                        if (person.VisitorOutDateTime != null && person.VisitorOutDateTime != DateTime.MinValue)
                        {
                            if (handOutDateTime > person.VisitorOutDateTime)
                                result = new CustomValidationResult(LanguageManager["msgHandOutVisitorDateMessage"]);
                        }
                    }
                }
            }

            if (result.Validated)
            {
                // The hand-in order check runs only when a hand-in time exists.
                if (handInDateTime != null)
                    result = this.ValidateHandInBiggerThanHandOutDateTime(handInDateTime, handOutDateTime);
            }

            return result;
        }

        /// <summary>
        /// Passes when either time is missing or the hand-in equals DateTime.MinValue, which is
        /// treated as unset. Equal times also pass, while hand-out at 12:00 with hand-in at 11:00
        /// fails.
        /// </summary>
        public CustomValidationResult ValidateHandInBiggerThanHandOutDateTime(DateTime? handInDateTime, DateTime? handOutDateTime)
        {
            if (IgnoreValidations)
                return new CustomValidationResult();

            CustomValidationResult result = new CustomValidationResult();

            if (handOutDateTime != null && handInDateTime != null && handInDateTime.Value != DateTime.MinValue)
            {
                if (handOutDateTime > handInDateTime)
                    result = new CustomValidationResult(LanguageManager["msgHandInIsBiggerThanHandOutErrorMessage"]);
            }

            return result;
        }

        /// <summary>
        /// Runs the same order check as ValidateHandInBiggerThanHandOutDateTime, then looks up the
        /// person. It fails if the hand-in is after the employee's validity date or the visitor's
        /// out time.
        /// </summary>
        public CustomValidationResult ValidateHandInDateTime(DateTime? handInDateTime, DateTime? handOutDateTime, HandOutPersonType personType, int idPerson, int idSystem)
        {
            if (IgnoreValidations)
                return new CustomValidationResult();

            CustomValidationResult result = new CustomValidationResult();

            if (handOutDateTime != null && handInDateTime != null && handInDateTime.Value != DateTime.MinValue)
            {
                if (handOutDateTime > handInDateTime)
                    result = new CustomValidationResult(LanguageManager["msgHandInIsBiggerThanHandOutErrorMessage"]);
            }

            if(result.Validated)
            {
                Person person = null;

                if (personType == HandOutPersonType.User)
                    person = ServiceLocator.Current.GetService<IEmployeesService>().GetEmployeeByID(idSystem, idPerson);

                if (personType == HandOutPersonType.Employee)
                    person = ServiceLocator.Current.GetService<IEmployeesService>().GetEmployeeByID(idSystem, idPerson);

                if (personType == HandOutPersonType.Visitor)
                    person = ServiceLocator.Current.GetService<IVisitorsService>().GetVisitorByID(idSystem, idPerson);

                if (person == null)
                    result = new CustomValidationResult(LanguageManager["msgHandOutsPersonIsMandatory"]);

                if (person != null && (personType == HandOutPersonType.Employee || personType == HandOutPersonType.User))
                {
                    if (person.EmployeeValidDateTime != null && person.EmployeeValidDateTime != DateTime.MinValue)
                    {
                        // A null hand-in compares as false here, so it passes.
                        if (handInDateTime > person.EmployeeValidDateTime)
                            result = new CustomValidationResult(LanguageManager["msgHandInDateMessage"]);
                    }
                }

                if (person != null && personType == HandOutPersonType.Visitor)
                {
                    if (person.VisitorOutDateTime != null && person.VisitorOutDateTime != DateTime.MinValue)
                    {
                        if (handInDateTime > person.VisitorOutDateTime)
                            result = new CustomValidationResult(LanguageManager["msgHandInVisitorDateMessage"]);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Checks a whole hand-out in order: key, person, hand-out time, then hand-in time. Returns
        /// the first failure, or a passing result if all checks pass.
        /// </summary>
        public CustomValidationResult ValidateCard(HandOut value, HandOutOperation operation)
        {
            if (IgnoreValidations)
                return new CustomValidationResult();

            CustomValidationResult result = this.ValidateKey(value.KeyType, value.IDKey);

            if (result.Validated)
                result = this.ValidatePerson(value.IDSystem, value.PersonType, value.IDPerson, operation, value.KeyType, value.IDKey);

            if (result.Validated)
                result = this.ValidateHandOutDateTime(value.IDSystem, value.HandOutDateTime, value.PersonType, value.IDPerson, value.CreationDateTime, value.HandInDateTime, operation, value.KeyType, value.IDKey);

            if (result.Validated)
                result = this.ValidateHandInDateTime(value.HandInDateTime, value.HandOutDateTime, value.PersonType, value.IDPerson, value.IDSystem);

            return result;
        }

        #endregion
    }

}
