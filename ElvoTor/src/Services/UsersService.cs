using ElvoTor.DataModel;
using ElvoTor.Services.Base;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.User;
using ElvoTor.Utils.DependencyInjection;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace ElvoTor.Services
{
    /// <summary>
    /// Caches the users of a single system at a time. Calls for another system reload the cache
    /// through RefreshIfNeeded.
    /// </summary>
    public class UsersService : DataServiceBase<User, int>, IUsersService
    {

        private IUsersTransceiver _transceiver;

        private int _loadedIdSystem;

        public UsersService() : base(ElvoTor.Types.UI.ListEntityType.Users)
        {
        }

        /// <summary>
        /// Resolved on first use rather than in the constructor, so the service can be created
        /// before the locator has registered the transceiver.
        /// </summary>
        private IUsersTransceiver Transceiver
        {
            get
            {
                if (this._transceiver == null)
                    this._transceiver = ServiceLocator.Current.GetService<IUsersTransceiver>();
                return this._transceiver;
            }
        }

        /// <summary>
        /// Gets the users by system.
        /// </summary>
        /// <param name="idSystem">The id system.</param>
        /// <returns></returns>
        public ObservableCollection<User> GetUsersBySystem(int idSystem)
        {
            this.RefreshIfNeeded(idSystem);
            return this.Entities;
        }

        /// <summary>
        /// Gets all the users who have no active key
        /// </summary>      
        /// <returns></returns>
        public ObservableCollection<User> GetUsersForHandOut(int idSystem)
        {
            this.RefreshIfNeeded(idSystem);
            ObservableCollection<User> usersForHandOut = new ObservableCollection<User>();
            foreach (User user in this.Entities)
            {
                // Only active users who have no key assigned qualify; an IDCKey of 0 means no key.
                if (user.Status == UserStatus.Active)
                {
                    if (user.IDCKey == 0)
                    {
                        usersForHandOut.Add(user);
                    }
                }
            }
            return usersForHandOut;
        }

        /// <summary>
        /// Gets the user in database by ID.
        /// </summary>
        /// <param name="idSystem">The id system.</param>
        /// <param name="idUser">The id user.</param>
        /// <returns></returns>
        public User GetUserInDatabaseByID(int idSystem, int idUser)
        {
            return this.Transceiver.GetUserByID(idSystem, idUser);
        }

        /// <summary>
        /// Updates the user.
        /// </summary>
        /// <param name="user">The user.</param>
        public void UpdateUser(User user)
        {
            // Loads the cache for the user's system before writing; the cached entry itself is not
            // replaced here.
            this.RefreshIfNeeded(user.IDSystem);
            this.Transceiver.UpdateUser(user);            
        }

        /// <summary>
        /// Deletes the user.
        /// </summary>
        /// <param name="user">The user.</param>
        public void DeleteUser(User user)
        {
            // The database delete runs before the cache removal. If the transceiver throws, the
            // user stays in the cache.
            this.RefreshIfNeeded(user.IDSystem);
            // delete directly in the database
            this.Transceiver.DeleteUser(user);
            // remove from the list
            this.RemoveEntity(user);
        }

        /// <summary>
        /// Gets the user by ID.
        /// </summary>
        /// <param name="idSystem">The id system.</param>
        /// <param name="id">The id.</param>
        /// <returns></returns>
        public User GetUserByID(int idSystem, int id)
        {
            this.RefreshIfNeeded(idSystem);
            return this.GetByID(id);
        }

        public void Reset(int idSystem)
        {
            this.DataLoaded = false;
            ClearEntities();
        }

        /// <summary>
        /// Gets the Security Manager user (approver)   
        /// </summary>
        /// <returns></returns>
        public User GetApproverUser(int idSystem)
        {
            this.RefreshIfNeeded(idSystem);
            for (int i = 0, count = this.Entities.Count; i < count; i++)
            {
                if (this.Entities[i].Role == UserRole.Approver)
                {
                    return this.Entities[i];
                }
            }
            return null;
        }

        /// <summary>
        /// The name match ignores case, so "anna" finds "ANNA". Returns the first match, or null if
        /// none is found.
        /// </summary>
        public User GetUserByUsername(int idSystem, string username)
        {
            this.RefreshIfNeeded(idSystem);
            for (int i = 0, count = this.Entities.Count; i < count; i++)
            {
                if (this.Entities[i].Name.ToUpperInvariant() == username.ToUpperInvariant())
                {
                    return this.Entities[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Check if the username already exists
        /// </summary>
        /// <param name="username"></param>
        /// <returns></returns>
        public bool ExistsUsername(int idSystem, string username, int idUser)
        {
            this.RefreshIfNeeded(idSystem);
            for (int i = 0, count = this.Entities.Count; i < count; i++)
            {
                if (this.Entities[i].Name.ToUpperInvariant() == username.ToUpperInvariant()
                    && idUser == 0)
                {
                    return true;
                }
                else if (this.Entities[i].Name.ToUpperInvariant() == username.ToUpperInvariant())
                {
                    if (this.Entities[i].ID != idUser)
                    {
                        return true;
                    }
                }
            }
            // nothing was found so we can return false
            return false;
        }

	/// <summary>
        /// SaveUserRights     
        /// </summary>
        public void SetUserRights(int idSystem, int idUser, UserRightItems items)
        {
            Transceiver.SetUserRights(idSystem, idUser, items);
        }

	/// <summary>
        /// GetUserRights     
        /// </summary>
        /// <returns></returns>
        public UserRightItems GetUserRights(int idSystem, int idUser, UserRole userRole)
        {
            return Transceiver.GetUserRights(idSystem, idUser, userRole);
        }


        /// <summary>
        /// Refresh If Needed
        /// </summary>
        /// <param name="idSystem"></param>
        private void RefreshIfNeeded ( int idSystem )
        {
            // check if the data was loaded or not in relation with the specified system 
            if (this.Entities.Count > 0)
            {
                // The cache holds one system only, so the first entry's system decides whether it
                // is stale.
                if (this.Entities[0].IDSystem != idSystem)
                {
                    this.DataLoaded = false;
                }
            }
            else if (this._loadedIdSystem != idSystem)
            {
                this.DataLoaded = false;
            }
            // check if we need to refresh the data
            if (this.DataLoaded == true)
            {
                return;
            }
            try
            {
                this.LoadingData = true;
                // The fetch happens before the cache is cleared. If the fetch throws, the old
                // entries remain and DataLoaded keeps its previous value.
                ObservableCollection<User> users = Transceiver.GetUsersBySystem(idSystem);
                int numberOfEntries = users.Count;
                this.ClearEntities();
                for (int i = 0; i < numberOfEntries; i++)
                {
                    this.AddEntity(users[i]);
                }
                // set that we loaded the entries 
                this._loadedIdSystem = idSystem;
                this.DataLoaded = true;
            }
            finally
            {
                // This runs even when the load throws, so LoadingData is never left set.
                this.LoadingData = false;
            }
        }
    }
}
