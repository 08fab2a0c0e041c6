using System.Linq;
using ElvoTor.DataModel;
using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Actions
{
    /// <summary>
    /// Passes per-user settings straight through to the user configuration service, resolved lazily
    /// on first use.
    /// </summary>
    public class UserConfigurationActions : ActionsBase, IUserConfigurationActions
    {
        #region Private Attributes
        private IUserConfigurationService? _userConfigurationService;
        #endregion

        #region SINGLETON Pattern
        public UserConfigurationActions()
        {

        }
        #endregion

        #region Private Method
        private IUserConfigurationService _UserConfigurationService
        {
            get
            {
                if (_userConfigurationService == null)
                    _userConfigurationService = ServiceLocator.Current.GetService<IUserConfigurationService>();

                return _userConfigurationService;
            }
        }
        #endregion

        #region Interface Methods
        /// <summary>
        /// Retrieves specific user configuration information from the database.
        /// </summary>
        /// <param name="idSystem">
        /// The ID of the system where the user belongs.
        /// </param>
        /// <param name="idUser">
        /// The user ID.
        /// </param>
        /// <returns>
        /// Retrieves the information related to user configurations.
        /// </returns>
        public UserConfiguration GetUserConfiguration(int idSystem, int idUser)
        {
            // Both IDs are passed as given. Behaviour for a user with no stored row is left to the
            // service.
            return _UserConfigurationService.GetUserConfiguration(idSystem, idUser);
        }

        /// <summary>
        /// Update the row from user configuration table.
        /// </summary>
        /// <param name="idSystem">
        /// The ID of the system where the user belongs.
        /// </param>
        /// <param name="idUser">
        /// The user ID.
        /// </param>
        /// <param name="userConfiguration">
        /// The user configuration to update.
        /// </param>
        public void UpdateUserConfiguration(int idSystem, int idUser, UserConfiguration userConfiguration)
        {
            // The idSystem and idUser arguments, not any IDs inside userConfiguration, are what
            // the service receives as the row keys.
            _UserConfigurationService.UpdateUserConfiguration(idSystem, idUser, userConfiguration);
        }

        /// <summary>
        /// Remove the row from user configuration table.
        /// </summary>
        /// <param name="idSystem">
        /// The ID of the system where the user belongs.
        /// </param>
        /// <param name="idUser">
        /// The user ID.
        /// </param>
        public void DeleteUserConfiguration(int idSystem, int idUser)
        {
            // Removes the stored settings for this system and user pair through the service.
            _UserConfigurationService.DeleteUserConfiguration(idSystem, idUser);
        }

        #endregion
    }
}
