/*
 * Wraps one User in a ParameterBase subclass; the internal setter lets only this assembly replace
 * it later.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Users
{
    public class ShowSetPasswordParameter : ParameterBase
    {
        public ShowSetPasswordParameter(User user)
        {
            User = user;
        }

        #region Properties

        public User User { get; internal set; }

        #endregion
    }
}
