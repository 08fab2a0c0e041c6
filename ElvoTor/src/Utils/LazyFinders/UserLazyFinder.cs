/*
 * Fetches a user by system ID and user ID. The users service is resolved from the service locator
 * on first use and cached in a static field shared by every instance.
 */
using ElvoTor.DataModel;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Utils.LazyFinders
{
    public class UserLazyFinder
    {
        private static IUsersService userService;

        private static IUsersService UserService
        {
            get
            {
                if (userService == null)
                {
                    userService = ServiceLocator.Current.GetService<IUsersService>();
                }
                return userService;
            }
        }

        public User Get(int idSystem, int idUser)
        {
            return UserService.GetUserByID(idSystem, idUser);
        }
    }
}
