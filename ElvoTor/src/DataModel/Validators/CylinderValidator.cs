/*
 * Validates cylinder data, both single fields and whole cylinder records, and checks the input for
 * generating a numbered series of default names. Text fields are checked against per-field maximum
 * lengths from DataModelSizes, and numeric inputs must parse as integers. The composite methods
 * run the field checks in a fixed order, stop at the first failure and return its result. Every
 * public method returns success at once while the shared IgnoreValidations flag is set.
 */
using ElvoTor.DataModel.Sizes;
using ElvoTor.DataModel.Validators.Base;
using ElvoTor.DataModel.Validators.DataModel;

namespace ElvoTor.DataModel.Validators
{
    public class CylinderValidator : BaseEntityValidator
    {
        #region Constructors

        public CylinderValidator() { }

        #endregion

        #region Methods

        public CustomValidationResult ValidateName(string value)
        {
            if (IgnoreValidations)
                return new CustomValidationResult();

            // Length is tested first, so an overlong name reports the length message before any
            // further check runs.
            CustomValidationResult validationResult = ValidateMaxLength(value, DataModelSizes.Cylinders.Name);
            if (validationResult.Validated)
                validationResult = ValidateNoSpecialCharacters(value);

            return validationResult;
        }

        public CustomValidationResult ValidateSecondName(string value)
        {
            if (IgnoreValidations)
                return new CustomValidationResult();

            CustomValidationResult validationResult = ValidateMaxLength(value, DataModelSizes.Cylinders.SecondName);
            if (validationResult.Validated)
                validationResult = ValidateNoSpecialCharacters(value);

            return validationResult;
        }

        public CustomValidationResult ValidateMarking(string value)
        {
            if (IgnoreValidations)
                return new CustomValidationResult();

            CustomValidationResult validationResult = ValidateMaxLength(value, DataModelSizes.Cylinders.Marking);
            if (validationResult.Validated)
                validationResult = ValidateNoSpecialCharacters(value);

            return validationResult;
        }

        public CustomValidationResult ValidateAltMarking(string value)
        {
            if (IgnoreValidations)
                return new CustomValidationResult();

            CustomValidationResult validationResult = ValidateMaxLength(value, DataModelSizes.Cylinders.AltMarking);
            if (validationResult.Validated)
                validationResult = ValidateNoSpecialCharacters(value);

            return validationResult;
        }

        public CustomValidationResult ValidateColor(string value)
        {
            if (IgnoreValidations)
                return new CustomValidationResult();

            CustomValidationResult validationResult = ValidateMaxLength(value, DataModelSizes.Cylinders.Color);
            if (validationResult.Validated)
                validationResult = ValidateNoSpecialCharacters(value);

            return validationResult;
        }

        public CustomValidationResult ValidateLength(string value)
        {
            return new CustomValidationResult();
        }

        public CustomValidationResult ValidateNotes(string value)
        {
            if (IgnoreValidations)
                return new CustomValidationResult();

            return ValidateNoSpecialCharacters(value);
        }

        public CustomValidationResult ValidateArticleNumber(string value)
        {
            if (IgnoreValidations)
                return new CustomValidationResult();

            // Only the length limit applies to the article number.
            return ValidateMaxLength(value, DataModelSizes.Cylinders.ArticleNumber);
        }

        public CustomValidationResult ValidateQtyCylinders(string value, int maximumQty)
        {
            if (IgnoreValidations)
                return new CustomValidationResult();

            int intValue;
            // Text that is not an integer gets the same range message as an out-of-range number.
            if (!int.TryParse(value, out intValue))
                return new CustomValidationResult(string.Format(LanguageManager["MaximumQtyCylindersValidationError"], "1", maximumQty.ToString()));

            // Accepts 1 to maximumQty inclusive: with a maximum of 50, "0" and "51" fail and "50"
            // passes. The message receives "1" and the maximum as its two format arguments.
            if (intValue <= 0 || intValue > maximumQty)
                return new CustomValidationResult(string.Format(LanguageManager["MaximumQtyCylindersValidationError"], "1", maximumQty.ToString()));

            return new CustomValidationResult();
        }

        /// <summary>
        /// Checks the input for a series of names, each formed as the base name, a space and a
        /// number. The quantity, start and step are passed as text, and each stage runs only if all
        /// earlier ones passed.
        /// </summary>
        public CustomValidationResult ValidateDefaultName(string value, string qtyCylinders, int maximumQty, string initialPoint, string interval)
        {
            if (IgnoreValidations)
                return new CustomValidationResult();

            // A name failure keeps its own message, while later stage failures are replaced by the
            // generic possible-value message.
            CustomValidationResult validationResult = ValidateName(value);

            if (validationResult.Validated)
            {
                validationResult = ValidateQtyCylinders(qtyCylinders, maximumQty);

                // Replaces the range message from ValidateQtyCylinders with the generic one.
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
                // The earlier stages guarantee that all three strings parse as integers. The last
                // number of the series is start plus (quantity - 1) times step, so start "1",
                // quantity "3" and step "5" give 1 + 2 * 5 = 11.
                int lastValue = int.Parse(initialPoint) + ((int.Parse(qtyCylinders) - 1) * int.Parse(interval));

                // Tests the name of the last element of the series, the base name plus " 11" in
                // that example, against the cylinder name limit, with trailing whitespace ignored
                // as in ValidateMaxLength.
                validationResult = ValidateMaxLength(value + " " + lastValue.ToString(), DataModelSizes.Cylinders.Name);

                if (!validationResult.Validated)
                    validationResult = new CustomValidationResult(string.Format(LanguageManager["CylinderDefaultNameLengthValidationError"]));
            }

            return validationResult;
        }

        /// <summary>
        /// Initial point and interval only need to parse as integers; no sign or range is enforced
        /// here.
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
        /// Runs the field checks in the order name, second name, marking, AltMarking, colour, both
        /// lengths, notes, article number. The first failure is returned and later fields are not
        /// examined.
        /// </summary>
        public CustomValidationResult ValidateCard(Cylinder value)
        {
            if (IgnoreValidations)
                return new CustomValidationResult();

            CustomValidationResult validationResult = ValidateName(value.Name);

            if (validationResult.Validated)
                validationResult = ValidateSecondName(value.SecondName);

            if (validationResult.Validated)
                validationResult = ValidateMarking(value.Marking);

            if (validationResult.Validated)
                validationResult = ValidateAltMarking(value.AltMarking);

            if (validationResult.Validated)
                validationResult = ValidateColor(value.Color);

            if (validationResult.Validated)
                validationResult = ValidateLength(value.LengthA);

            if (validationResult.Validated)
                validationResult = ValidateLength(value.LengthB);

            if (validationResult.Validated)
                validationResult = ValidateNotes(value.Notes);

            if (validationResult.Validated)
                validationResult = ValidateArticleNumber(value.ArticleNumber);

            return validationResult;
        }

        #endregion

    }
}
