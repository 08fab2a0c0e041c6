/*
 * Validates mechanical key fields, whole mechanical key records and the input for generating a
 * numbered series of default key names. Text fields go through their DataModelSizes length limits
 * and the base validator's general checks, and numeric inputs must parse as integers. The
 * composite methods run their checks in a fixed order and return the first failure. While
 * IgnoreValidations is set, every public method returns success without checking.
 */
using ElvoTor.DataModel.Sizes;
using ElvoTor.DataModel.Validators.Base;
using ElvoTor.DataModel.Validators.DataModel;
using ElvoTor.Types.Keys;

namespace ElvoTor.DataModel.Validators
{
    public class MechanicalKeyValidator : BaseEntityValidator
    {
        #region Constructors

        public MechanicalKeyValidator() { }

        #endregion

        #region Methods

        public CustomValidationResult ValidateName(string value)
        {
            if (IgnoreValidations)
                return new CustomValidationResult();

            // Length is tested before the other check, so an overlong name reports the length
            // message.
            CustomValidationResult validationResult = ValidateMaxLength(value, DataModelSizes.MechanicalKeys.Name);
            if (validationResult.Validated)
                validationResult = ValidateNoSpecialCharacters(value);

            return validationResult;
        }

        public CustomValidationResult ValidateMarking(string value)
        {
            if (IgnoreValidations)
                return new CustomValidationResult();

            CustomValidationResult validationResult = ValidateMaxLength(value, DataModelSizes.MechanicalKeys.Marking);
            if (validationResult.Validated)
                validationResult = ValidateNoSpecialCharacters(value);

            return validationResult;
        }

        public CustomValidationResult ValidateAltMarking(string value)
        {
            if (IgnoreValidations)
                return new CustomValidationResult();

            CustomValidationResult validationResult = ValidateMaxLength(value, DataModelSizes.MechanicalKeys.AltMarking);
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

        public CustomValidationResult ValidateQtyMechKeys(string value, int maximumQty)
        {
            if (IgnoreValidations)
                return new CustomValidationResult();

            int intValue;
            // Non-integer text gets the same message as an out-of-range count.
            if (!int.TryParse(value, out intValue))
                return new CustomValidationResult(string.Format(LanguageManager["MaximumQtyMechKeysValidationError"], "1", maximumQty.ToString()));

            // Valid counts run from 1 to maximumQty inclusive: with a maximum of 10, "10" passes
            // and "0", "-1" and "11" fail.
            if (intValue <= 0 || intValue > maximumQty)
                return new CustomValidationResult(string.Format(LanguageManager["MaximumQtyMechKeysValidationError"], "1", maximumQty.ToString()));

            return new CustomValidationResult();
        }

        /// <summary>
        /// The stages are name, quantity, initial point, interval, then the length of the last
        /// generated name. Each runs only if all earlier ones passed, and quantity, start and step
        /// failures are reported with the generic possible-value message instead of their own.
        /// </summary>
        public CustomValidationResult ValidateDefaultName(string value, string qtyMechKeys, int maximumQty, string initialPoint, string interval)
        {
            if (IgnoreValidations)
                return new CustomValidationResult();

            CustomValidationResult validationResult = ValidateName(value);

            if (validationResult.Validated)
            {
                validationResult = ValidateQtyMechKeys(qtyMechKeys, maximumQty);

                if (!validationResult.Validated)
                    validationResult = new CustomValidationResult(string.Format(LanguageManager["PossibleValueError"]));
            }

            if (validationResult.Validated)
            {
                validationResult = ValidateInitialPoint(initialPoint);

                if (!validationResult.Validated)
                    validationResult = new CustomValidationResult(string.Format(LanguageManager["PossibleValueError"]));
            }

            if (validationResult.Validated)
            {
                validationResult = ValidateInterval(interval);

                if (!validationResult.Validated)
                    validationResult = new CustomValidationResult(string.Format(LanguageManager["PossibleValueError"]));
            }

            if (validationResult.Validated)
            {
                // Parsing cannot fail here because the earlier stages accepted these strings.
                // Start "100", quantity "4" and step "10" give 100 + 3 * 10 = 130, so value + "
                // 130" is measured.
                int lastValue = int.Parse(initialPoint) + ((int.Parse(qtyMechKeys) - 1) * int.Parse(interval));

                // Checked against the mechanical key name limit with trailing whitespace trimmed;
                // a failure becomes the default-name length message.
                validationResult = ValidateMaxLength(value + " " + lastValue.ToString(), DataModelSizes.MechanicalKeys.Name);

                if (!validationResult.Validated)
                    validationResult = new CustomValidationResult(string.Format(LanguageManager["MechanicalKeyDefaultNameLengthValidationError"]));
            }

            return validationResult;
        }

        /// <summary>
        /// Only integer parsing is required, so zero and negative starts are accepted.
        /// </summary>
        public CustomValidationResult ValidateInitialPoint(string value)
        {
            if (IgnoreValidations)
                return new CustomValidationResult();

            return ValidateInteger(value);
        }

        public CustomValidationResult ValidateInterval(string value)
        {
            if (IgnoreValidations)
                return new CustomValidationResult();

            return ValidateInteger(value);
        }

        /// <summary>
        /// The order is name, marking, AltMarking, notes. The first failing check's result is
        /// returned and later fields are skipped.
        /// </summary>
        public CustomValidationResult ValidateCard(MechanicalKey mechanicalKey)
        {
            if (IgnoreValidations)
                return new CustomValidationResult();

            CustomValidationResult validationResult = ValidateName(mechanicalKey.Name);

            if (validationResult.Validated)
                validationResult = ValidateMarking(mechanicalKey.Marking);

            if (validationResult.Validated)
                validationResult = ValidateAltMarking(mechanicalKey.AltMarking);

            if (validationResult.Validated)
                validationResult = ValidateNotes(mechanicalKey.Notes);

            return validationResult;
        }

        #endregion
    }
}
