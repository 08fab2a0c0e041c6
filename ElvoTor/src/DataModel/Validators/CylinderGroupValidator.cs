/*
 * Validates a cylinder group's name and notes, and checks that the name is not duplicated among
 * the groups of the current system. ValidateName runs the length, special-character and
 * duplicate-name checks in order and stops at the first failure, so the service query runs only
 * for names that already pass the cheaper checks. ValidateCard combines the name and notes checks.
 * Every method returns a parameterless result at once when IgnoreValidations is set.
 */
using ElvoTor.Context;

using ElvoTor.DataModel.Sizes;

using ElvoTor.DataModel.Validators.Base;

using ElvoTor.DataModel.Validators.DataModel;


using ElvoTor.Services.Interfaces;

using ElvoTor.Utils;

using ElvoTor.Utils.DependencyInjection;






namespace ElvoTor.DataModel.Validators

{
    public class CylinderGroupValidator : BaseEntityValidator

    {

        public CylinderGroupValidator() : base()

        {



        }



        public CustomValidationResult ValidateName(string value)

        {

            if (IgnoreValidations == true)

            {

                return new CustomValidationResult();

            }



            CustomValidationResult validationResult = ValidateMaxLength(value, DataModelSizes.CylinderGroups.Name);



            if (validationResult.Validated == true)

            {

                validationResult = ValidateNoSpecialCharacters(value);

            }



            if (validationResult.Validated == true)

            {

                validationResult = ValidateExistsSameName(value);

            }



            return validationResult;

        }



        public CustomValidationResult ValidateNotes(string value)

        {

            if (IgnoreValidations == true)

            {

                return new CustomValidationResult();

            }



            // Notes have no length limit here; only special characters are checked.
            return ValidateNoSpecialCharacters(value);

        }



        public CustomValidationResult ValidateCard(CylinderGroup value)

        {

            if (IgnoreValidations == true)

            {

                return new CustomValidationResult();

            }



            CustomValidationResult validationResult = ValidateName(value.Name);



            if (validationResult.Validated == true)

            {

                validationResult = ValidateNotes(value.Notes);

            }



            return validationResult;

        }



        public CustomValidationResult ValidateExistsSameName(string value)

        {

            if (IgnoreValidations == true)

            {

                return new CustomValidationResult();

            }



            // Loads the groups of the system currently selected in ProgramContext through the
            // service locator, so the outcome depends on that global state and on the registered
            // ICylinderGroupsService.
            System.Collections.ObjectModel.ObservableCollection<CylinderGroup> cylinderGroups = ServiceLocator.Current.GetService<ICylinderGroupsService>().GetCylinderGroupsBySystem(ProgramContext.Current.System.CurrentSystem.ID);



            int sameNameCount = 0;



            for (int i = 0; i < cylinderGroups.Count; i++)

            {

                if (cylinderGroups[i].Name == value)

                {

                    sameNameCount++;



                    // A single match is allowed and only a second one fails. For groups named A,
                    // B, A and the value A, the count reaches 2 at the third group and the error
                    // is returned. String == is ordinal and case-sensitive, so names that differ
                    // only in case are not counted.
                    if (sameNameCount > 1)

                    {

                        return new CustomValidationResult(LanguageManager["DATVAE_Error_CylinderGroupNameAlreadyExists"]);

                    }

                }

            }



            return new CustomValidationResult();

        }



    }

}
