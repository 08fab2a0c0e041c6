/*
 * Declares get, update and delete of a UserConfiguration, each addressed by a system id and user
 * id pair. Implementations are disposable.
 */
using ElvoTor.Actions.Base;
using ElvoTor.DataModel;
using System;

namespace ElvoTor.Actions.Interfaces
{
    public interface IUserConfigurationActions : IActionsBase, IDisposable
    {
        UserConfiguration GetUserConfiguration(int idSystem, int idUser);
        void UpdateUserConfiguration(int idSystem, int idUser, UserConfiguration userConfiguration);
        void DeleteUserConfiguration(int idSystem, int idUser);
    }
}
