/*
 * Persists users per system and handles their passwords, passed as ProtectedString to set and
 * authenticate, and their rights as UserRightItems keyed by idSystem and idUser.
 */
using System.Collections.ObjectModel;

using ElvoTor.DataModel;
using ElvoTor.Types.User;
using ElvoTor.Utils.Security;

namespace ElvoTor.Transceivers.Interfaces
{
    public interface IUsersTransceiver
    {
        ObservableCollection<User> GetUsersBySystem(int idSystem);

        User GetUserByID(int idSystem, int idUser);

        void CreateUser(User user);

        void UpdateUser(User user);

        void DeleteUser(User user);

        void DeleteUsersBySystem(int idSystem);

        void SetUserPassword(User user, ProtectedString newPassword);

        bool AuthenticateUserPassword(User user, ProtectedString password);

        string GetUserPassword(User user);

        void SetUserRights(int idSystem, int idUser, UserRightItems items);

        /// <summary>
        /// Takes a UserRole in addition to the ids, while SetUserRights takes none, so the role is
        /// an input to reading only.
        /// </summary>
        UserRightItems GetUserRights(int idSystem, int idUser, UserRole userRole);
    }
}
