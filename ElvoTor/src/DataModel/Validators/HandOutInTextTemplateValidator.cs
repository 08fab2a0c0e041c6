/*
 * Validates a hand-out/hand-in text template, whose name is the only field ValidateCard checks.
 */
using ElvoTor.DataModel.Sizes;

using ElvoTor.DataModel.Validators.Base;

using ElvoTor.DataModel.Validators.DataModel;






namespace ElvoTor.DataModel.Validators

{
    public class HandOutInTextTemplateValidator : BaseEntityValidator

    {

        public HandOutInTextTemplateValidator() : base()

        {



        }



        public CustomValidationResult ValidateName(string value)

        {

            if (IgnoreValidations == true)

            {

                return new CustomValidationResult();

            }



            // The mandatory check runs first, so its error takes precedence over the length and
            // special-character errors that follow.
            CustomValidationResult validationResult = ValidateMandatory(value);



            if (validationResult.Validated == true)

            {

                validationResult = ValidateMaxLength(value, DataModelSizes.HandOutInTextTemplates.Name);

            }



            if (validationResult.Validated == true)

            {

                validationResult = ValidateNoSpecialCharacters(value);

            }



            return validationResult;

        }





        public CustomValidationResult ValidateCard(HandOutInTextTemplate value)

        {

            if (IgnoreValidations == true)

            {

                return new CustomValidationResult();

            }



            // The template is dereferenced directly, so passing null throws NullReferenceException
            // unless IgnoreValidations is set.
            return ValidateName(value.Name);

        }



    }

}
