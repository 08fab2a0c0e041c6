/*
 * Formats a user's log identity as the localized User label, a colon and the user name.
 */
using ElvoTor.DataModel;

using ElvoTor.Properties;

namespace ElvoTor.Managers.Logs.Generators.CustomIdentity
{
    public class UserCustomIDGenerator
    {
        public UserCustomIDGenerator()
        {

        }

        public string GenerateCustomIdentity(User user)
        {
            return Resources.User + ": " + user.Name;
        }
    }
}
