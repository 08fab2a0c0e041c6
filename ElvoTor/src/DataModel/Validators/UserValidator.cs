/*
 * Validates a user record. The name must be present, within the size limit, free of special
 * characters and not already used in the current system, and the notes must be free of special
 * characters. ValidateCard runs the name checks and then the notes check, stopping at the first
 * failure. The users service is resolved once from ServiceLocator and cached in a static field
 * shared by every instance.
 */
using ElvoTor.DataModel.Validators.Base;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Services.Interfaces;
using ElvoTor.DataModel.Sizes;
using ElvoTor.DataModel.Validators.DataModel;
using ElvoTor.Context;
using ElvoTor.DataModel;

namespace ElvoTor.DataModel.Validators
{
    public class UserValidator : BaseEntityValidator
    {
        private static IUsersService _usersServiceInstance;

        /// <summary>
        /// Resolves the service on first access and returns the cached instance after that.
        /// </summary>
        private static IUsersService _usersService
        {
            get
            {
                if (_usersServiceInstance == null)
                    _usersServiceInstance = ServiceLocator.Current.GetService<IUsersService>();

                return _usersServiceInstance;
            }
        }

        #region Constructor

        public UserValidator() : base()
        {
        }

        #endregion

        #region Methods
        
        /// <summary>
        /// Each check runs only if the previous one passed, so the service lookup in
        /// ValidateUsername comes last and is reached only by names that passed the local checks.
        /// </summary>
        public CustomValidationResult ValidateName(string value, int idUser)
        {
            if (IgnoreValidations)
                return new CustomValidationResult();

            CustomValidationResult result = this.ValidateMandatory(value);

            if (result.Validated)
                result = this.ValidateMaxLength(value, DataModelSizes.Users.Name);

            if (result.Validated)
                result = this.ValidateNoSpecialCharacters(value);

            if (result.Validated)
                result = this.ValidateUsername(value, idUser);

            return result;
        }

        public CustomValidationResult ValidateNotes(string value)
        {
            if (IgnoreValidations)
                return new CustomValidationResult();

            return this.ValidateNoSpecialCharacters(value);
        }

        public CustomValidationResult ValidateCard(User user)
        {
            if (IgnoreValidations)
                return new CustomValidationResult();

            // A null user passes rather than failing.
            if (user == null)
                return new CustomValidationResult();

            CustomValidationResult result = this.ValidateName(user.Name, user.ID);

            if (result.Validated)
                result = this.ValidateNotes(user.Notes);

            return result;
        }

        private CustomValidationResult ValidateUsername(string username, int idUser)
        {
            if (IgnoreValidations)
                return new CustomValidationResult();

            // Checks against the system held in ProgramContext, not one passed in, so the current
            // system must be set before this runs. The user's ID is passed to the service along
            // with the name.
            if (_usersService.ExistsUsername(ProgramContext.Current.System.CurrentSystem.ID, username, idUser))
                return new CustomValidationResult(LanguageManager["msgUsernameAlreadyExists"]);

            return new CustomValidationResult();
        }

        #endregion
    }

}
