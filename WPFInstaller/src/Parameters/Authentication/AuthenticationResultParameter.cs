/*
 * Parameter object wrapping a ProtectedString password. The null initializer runs before the
 * constructor body, so the passed value, even null, is what the object holds.
 */
using WPFInstaller.Managers.Parameters.DataModel;
using ElvoTor.Utils.Security;
using WPFInstaller.Utils.Installation;

namespace WPFInstaller.Parameters.Authentication
{
    public class AuthenticationResultParameter : ParameterBase
    {
        public AuthenticationResultParameter(ProtectedString password)
        {
            Password = password;
        }


        public ProtectedString Password { get; set; } = null;
    }
}
