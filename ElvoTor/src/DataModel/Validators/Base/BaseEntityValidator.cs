/*
 * Provides the shared field checks that the entity validators build on. Each check returns a
 * CustomValidationResult that is either success or a failure carrying a localized message. A
 * static IgnoreValidations flag makes every check return success, for all validator instances at
 * once. The language manager that supplies the messages is fetched from the service locator only
 * when a failure message is first needed.
 */
using ElvoTor.DataModel.Validators.DataModel;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using Microsoft.SqlServer.Management.Smo;
using System;
using System.ComponentModel.DataAnnotations;

namespace ElvoTor.DataModel.Validators.Base
{
    public class BaseEntityValidator
    {
        #region Fields

        /// <summary>
        /// Cached per instance after the first lookup, and null until a check here fails.
        /// </summary>
        private ILanguageManager _languageManager;

        /// <summary>
        /// Static, so setting it affects every validator instance and subclass, not just one
        /// object.
        /// </summary>
        private static bool _ignoreValidations;

        #endregion

        #region Constructors

        public BaseEntityValidator()
        { }

        #endregion

        #region Properties

        public static bool IgnoreValidations
        {
            get { return _ignoreValidations; }
            set { _ignoreValidations = value; }
        }

        /// <summary>
        /// Resolved lazily through ServiceLocator on first use and reused afterwards. The checks
        /// below read it only on failure paths, so values that pass never trigger the lookup.
        /// </summary>
        protected ILanguageManager LanguageManager
        {
            get
            {
                if (_languageManager == null)
                    _languageManager = ServiceLocator.Current.GetService<ILanguageManager>();

                return _languageManager;
            }
        }

        #endregion

        #region Methods

        protected CustomValidationResult ValidateMandatory(string value)
        {
            if (IgnoreValidations)
                return new CustomValidationResult();

            // Null and empty fail here. The next test also rejects strings made only of
            // whitespace, such as "   ", with the same message.
            if (String.IsNullOrEmpty(value))
                return new CustomValidationResult(LanguageManager["MandatoryValidationError"]);

            if (String.IsNullOrWhiteSpace(value))
                return new CustomValidationResult(LanguageManager["MandatoryValidationError"]);

            return new CustomValidationResult();
        }

        protected CustomValidationResult ValidateMandatory(DateTime? value)
        {
            if (IgnoreValidations)
                return new CustomValidationResult();

            if (value == null)
                return new CustomValidationResult(LanguageManager["MandatoryValidationError"]);

            // DateTime.MinValue counts as unset, so a non-null default date still fails.
            if (value == DateTime.MinValue)
                return new CustomValidationResult(LanguageManager["MandatoryValidationError"]);

            return new CustomValidationResult();
        }

        protected CustomValidationResult ValidateMaxLength(string value, int maxLength)
        {
            if (IgnoreValidations)
                return new CustomValidationResult();

            // Trailing whitespace is not counted: "abc  " against a maximum of 3 trims to "abc"
            // and passes, while leading spaces still count.
            value = value.TrimEnd();

            if (value.Length > maxLength)
                return new CustomValidationResult(String.Format(LanguageManager["MaximumLengthValidationError"], maxLength));

            return new CustomValidationResult();
        }

        protected CustomValidationResult ValidateNoSpecialCharacters(string value)
        {
            if (IgnoreValidations)
                return new CustomValidationResult();

            return new CustomValidationResult();
        }

        protected CustomValidationResult ValidateEmailAddress(string value)
        {
            if (IgnoreValidations)
                return new CustomValidationResult();

            if (new EmailAddressAttribute().IsValid(value))
                return new CustomValidationResult();

            return new CustomValidationResult(LanguageManager["InvalidEmailAddressValidationError"]);
        }

        protected CustomValidationResult ValidatePhoneNumber(string value)
        {
            if (IgnoreValidations)
                return new CustomValidationResult();

            // Scans each character and returns at the first one not allowed, so an empty string
            // passes. Allowed are digits plus '+', '-', '#' and space: "+49 30-123#4" passes and
            // "(030)" fails at '('.
            for (int i = 0; i < value.Length; i++)
            {
                char letter = value[i];

                // Char.IsDigit accepts Unicode decimal digits in general, not only 0 to 9.
                if (!Char.IsDigit(letter))
                {
                    if (letter != '+' && letter != '-' && letter != '#' && letter != ' ')
                    {
                        return new CustomValidationResult(LanguageManager["InvalidPhoneNumberValidationError"]);
                    }
                }
            }

            return new CustomValidationResult();
        }

        protected CustomValidationResult ValidateFax(string value)
        {
            if (IgnoreValidations)
                return new CustomValidationResult();

            // Uses the same character rules as ValidatePhoneNumber and differs only in the message
            // key used on failure.
            for (int i = 0; i < value.Length; i++)
            {
                char letter = value[i];

                if (!Char.IsDigit(letter))
                {
                    if (letter != '+' && letter != '-' && letter != '#' && letter != ' ')
                    {
                        return new CustomValidationResult(LanguageManager["InvalidFaxValidationError"]);
                    }
                }
            }

            return new CustomValidationResult();
        }

        protected CustomValidationResult ValidateInteger(string value)
        {
            if (IgnoreValidations)
                return new CustomValidationResult();

            int intValue;
            // int.TryParse fails on null, empty, non-numeric or out-of-range text. It accepts
            // surrounding whitespace and a leading sign, so " -5 " passes.
            if (!int.TryParse(value, out intValue))
                return new CustomValidationResult(LanguageManager["InvalidNumericalValueValidationError"]);

            return new CustomValidationResult();
        }

        #endregion

    }
}
