/*
 * Declares per-system, per-user UserConfiguration get, update and delete calls, plus a
 * UserConfiguration property that takes no IDs.
 */
using ElvoTor.DataModel;

namespace ElvoTor.Services.Interfaces
{
    public interface IUserConfigurationService
    {
        UserConfiguration UserConfiguration { get; }

        UserConfiguration GetUserConfiguration(int idSystem, int idUser);

        void UpdateUserConfiguration(int idSystem, int idUser, UserConfiguration userConfiguration);

        void DeleteUserConfiguration(int idSystem, int idUser);

    }
}
