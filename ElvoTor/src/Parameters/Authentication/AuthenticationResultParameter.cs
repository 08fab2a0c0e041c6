/*
 * Holds one ProtectedString that is either a PIN or a PUK; its public setter lets any caller
 * replace it.
 */
using ElvoTor.Managers.Parameters.DataModel;
using ElvoTor.Utils.Security;

namespace ElvoTor.Parameters.Authentication
{
    public class AuthenticationResultParameter : ParameterBase
    {
        public AuthenticationResultParameter(ProtectedString pinOrPUK)
        {
            PINOrPUK = pinOrPUK;
        }

        public ProtectedString PINOrPUK { get; set; }
    }
}
