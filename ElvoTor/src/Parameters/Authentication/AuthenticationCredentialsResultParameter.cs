/*
 * Carries a User together with a UserAuthenticationResult as one ParameterBase object.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.Parameters.DataModel;
using ElvoTor.Types.Authentication;

namespace ElvoTor.Parameters.Authentication
{
    public class AuthenticationCredentialsResultParameter : ParameterBase
    {
        /// <summary>
        /// The user comes first in the argument list, but the assignments run in the other order;
        /// both are plain stores, so the order has no effect.
        /// </summary>
        public AuthenticationCredentialsResultParameter(
            DataModel.User user, UserAuthenticationResult userAuthenticationResult
        )
        {
            UserAuthenticationResult = userAuthenticationResult;
            User = user;
        }

        public UserAuthenticationResult UserAuthenticationResult { get; internal set; }
        public User User { get; internal set; }
    }
}
