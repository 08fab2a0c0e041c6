/*
 * Stores one UserConfiguration per pair of idSystem and idUser. Every member except the
 * system-wide delete takes both ids.
 */
using ElvoTor.DataModel;

namespace ElvoTor.Transceivers.Interfaces
{
    public interface IUserConfigurationTransceiver
    {
        UserConfiguration GetUserConfiguration(int idSystem, int idUser);

        void CreateUserConfiguration(int idSystem, int idUser, UserConfiguration userConfiguration);

        void UpdateUserConfiguration(int idSystem, int idUser, UserConfiguration userConfiguration);

        void DeleteUserConfiguration(int idSystem, int idUser);

        void DeleteUserConfigurationBySystem(int idSystem);
    }
}
