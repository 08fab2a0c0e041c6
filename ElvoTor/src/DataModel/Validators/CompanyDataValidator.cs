/*
 * Checks the fields of a company's configuration data, and each method returns a
 * CustomValidationResult built from the base validator's checks. Each field method first tests the
 * value against its maximum length from DataModelSizes.CompanyData, and only if that passes does
 * it run a content check: no special characters, phone format, or e-mail format. The first failing
 * check therefore decides the result. When the inherited IgnoreValidations flag is true, every
 * method returns a fresh parameterless result without checking anything. ValidateCard chains the
 * name, address, phone and e-mail checks in that order.
 */
using ElvoTor.DataModel.SubModel.Configuration;

using ElvoTor.DataModel.Validators.Base;

using ElvoTor.DataModel.Validators.DataModel;

using ElvoTor.Utils;

using ElvoTor.DataModel.Sizes;



namespace ElvoTor.DataModel.Validators

{
    public class CompanyDataValidator : BaseEntityValidator

    {

        public CompanyDataValidator() : base()

        {



        }

        /// <summary>
        /// Later checks run only while Validated is still true, so a name that is too long reports
        /// the length error and never reaches the special-character check.
        /// </summary>
        public CustomValidationResult ValidateName(string value)

        {

            if (IgnoreValidations == true)

            {

                return new CustomValidationResult();

            }



            CustomValidationResult validationResult = ValidateMaxLength(value, DataModelSizes.CompanyData.Name);



            if (validationResult.Validated == true)

            {

                validationResult = ValidateNoSpecialCharacters(value);

            }



            return validationResult;

        }



        public CustomValidationResult ValidateAddress(string value)

        {

            if (IgnoreValidations == true)

            {

                return new CustomValidationResult();

            }



            CustomValidationResult validationResult = ValidateMaxLength(value, DataModelSizes.CompanyData.Address);



            if (validationResult.Validated == true)

            {

                validationResult = ValidateNoSpecialCharacters(value);

            }



            return validationResult;

        }



        /// <summary>
        /// The zip code is treated as free text: only its length and special characters are
        /// checked, with no numeric or pattern format.
        /// </summary>
        public CustomValidationResult ValidateZipCode(string value)

        {

            if (IgnoreValidations == true)

            {

                return new CustomValidationResult();

            }



            CustomValidationResult validationResult = ValidateMaxLength(value, DataModelSizes.CompanyData.ZipCode);



            if (validationResult.Validated == true)

            {

                validationResult = ValidateNoSpecialCharacters(value);

            }



            return validationResult;

        }



        public CustomValidationResult ValidateCity(string value)

        {

            if (IgnoreValidations == true)

            {

                return new CustomValidationResult();

            }



            CustomValidationResult validationResult = ValidateMaxLength(value, DataModelSizes.CompanyData.City);



            if (validationResult.Validated == true)

            {

                validationResult = ValidateNoSpecialCharacters(value);

            }



            return validationResult;

        }



        public CustomValidationResult ValidateProvince(string value)

        {

            if (IgnoreValidations == true)

            {

                return new CustomValidationResult();

            }



            CustomValidationResult validationResult = ValidateMaxLength(value, DataModelSizes.CompanyData.Province);



            if (validationResult.Validated == true)

            {

                validationResult = ValidateNoSpecialCharacters(value);

            }



            return validationResult;

        }



        public CustomValidationResult ValidateCountry(string value)

        {

            if (IgnoreValidations == true)

            {

                return new CustomValidationResult();

            }



            CustomValidationResult validationResult = ValidateMaxLength(value, DataModelSizes.CompanyData.Country);



            if (validationResult.Validated == true)

            {

                validationResult = ValidateNoSpecialCharacters(value);

            }



            return validationResult;

        }



        /// <summary>
        /// The phone number gets the base ValidatePhoneNumber check in place of the
        /// special-character check, once the length check has passed.
        /// </summary>
        public CustomValidationResult ValidatePhone(string value)

        {

            if (IgnoreValidations == true)

            {

                return new CustomValidationResult();

            }



            CustomValidationResult validationResult = ValidateMaxLength(value, DataModelSizes.CompanyData.Phone);



            if (validationResult.Validated == true)

            {

                validationResult = ValidatePhoneNumber(value);

            }



            return validationResult;

        }



        public CustomValidationResult ValidateEmail(string value)

        {

            if (IgnoreValidations == true)

            {

                return new CustomValidationResult();

            }



            CustomValidationResult validationResult = ValidateMaxLength(value, DataModelSizes.CompanyData.Email);



            if (validationResult.Validated == true)

            {

                // A null or empty e-mail skips the format check, so a missing address passes as
                // long as the length check did.
                if (string.IsNullOrEmpty(value) == false)

                {

                    validationResult = ValidateEmailAddress(value);

                }

            }



            return validationResult;

        }





        /// <summary>
        /// Each step runs only if all earlier steps passed, so the result is either the first
        /// failure or the e-mail result. Zip code, city, province and country are not checked here,
        /// so callers that need them must call their methods separately.
        /// </summary>
        public CustomValidationResult ValidateCard(ConfigurationCompanyData value)

        {

            if (IgnoreValidations == true)

            {

                return new CustomValidationResult();

            }



            // The card is dereferenced without a null check, so a null argument throws
            // NullReferenceException.
            CustomValidationResult validationResult = ValidateName(value.Name);



            if (validationResult.Validated == true)

            {

                validationResult = ValidateAddress(value.Address);

            }



            if (validationResult.Validated == true)

            {

                validationResult = ValidatePhone(value.Phone);

            }



            if (validationResult.Validated == true)

            {

                validationResult = ValidateEmail(value.Email);

            }



            return validationResult;

        }



    }

}
