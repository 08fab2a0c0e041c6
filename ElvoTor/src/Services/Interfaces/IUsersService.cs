/*
 * Declares User data per system. Callers can list all users or those for hand-out, and fetch one
 * from the database, by ID, by username, or as the approver. Users can be updated and deleted,
 * usernames checked for existence, and rights set and read.
 */
using ElvoTor.DataModel;
using ElvoTor.Types.User;
using System.Collections.ObjectModel;

namespace ElvoTor.Services.Interfaces
{
    public interface IUsersService
    {
        /// <summary>
        /// This DataLoaded has a setter, so callers can write it.
        /// </summary>
        bool DataLoaded { get; set; }

        User GetUserInDatabaseByID(int idSystem, int idUser);

        ObservableCollection<User> GetUsersBySystem(int idSystem);

        ObservableCollection<User> GetUsersForHandOut(int idSystem);

        void UpdateUser(User user);

        void DeleteUser(User user);

        User GetUserByID(int idSystem, int id);

        void Reset(int idSystem);

        User GetApproverUser(int idSystem);

        User GetUserByUsername(int idSystem, string username);

        bool ExistsUsername(int idSystem, string username, int idUser);

        void SetUserRights(int idSystem, int idUser, UserRightItems userRights);

        /// <summary>
        /// Reading rights also takes a UserRole, while SetUserRights takes only the IDs and the
        /// rights.
        /// </summary>
        UserRightItems GetUserRights(int idSystem, int idUser, UserRole userRole);
    }
}
