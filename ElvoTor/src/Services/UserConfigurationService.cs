/*
 * Caches the configuration of one system and user, reading and writing it through the user
 * configuration transceiver. The UserConfiguration property loads it on first access for the
 * current system and authenticated user taken from the program context, and get, update and delete
 * each also replace the cached value.
 */
using ElvoTor.DataModel;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Services.Base;
using ElvoTor.Context;

namespace ElvoTor.Services
{
    /// <summary>
    /// This class provides the service for loading, displaying and handling the user configurations.
    /// </summary>
    public class UserConfigurationService : ServiceBase, IUserConfigurationService
    {

        private IUserConfigurationTransceiver _Transceiver = null;
        private IUserConfigurationTransceiver Transceiver
        {
            get 
            {
                if (this._Transceiver == null)
                {
                    this._Transceiver = ServiceLocator.Current.GetService<IUserConfigurationTransceiver>();
                }
                return this._Transceiver;
            }
        }

        private UserConfiguration _UserConfiguration = null;
        public UserConfiguration UserConfiguration
        {
            get 
            {
                if (this._UserConfiguration == null)
                {
                    // Reads the current system and the authenticated user from the program
                    // context, so both must be set before the first access.
                    this._UserConfiguration = this.GetUserConfiguration(ProgramContext.Current.System.CurrentSystem.ID, ProgramContext.Current.Authentication.AuthenticatedUser.ID);
                }

                return this._UserConfiguration;
            }
            private set { this._UserConfiguration = value; }
        }

        public UserConfiguration GetUserConfiguration(int idSystem, int idUser)
        {
            // Overwrites the cache whatever system and user are passed, so the property afterwards
            // returns this result.
            this._UserConfiguration = this.Transceiver.GetUserConfiguration(idSystem, idUser);
            return this._UserConfiguration;
        }

        public void UpdateUserConfiguration(int idSystem, int idUser, UserConfiguration userConfiguration)
        {
            this.Transceiver.UpdateUserConfiguration(idSystem, idUser, userConfiguration);
            this._UserConfiguration = userConfiguration;
        }

        public void DeleteUserConfiguration(int idSystem, int idUser)
        {
            this.Transceiver.DeleteUserConfiguration(idSystem, idUser);
            // Clearing the cache makes the next property access fetch again.
            this._UserConfiguration = null;
        }

    }
}
