/*
 * Holds a CKey PIN as a ProtectedString for automatic authentication, with calls to register,
 * query permission, read back and clear it.
 */
using ElvoTor.Utils.Security;

namespace ElvoTor.Managers.CKeySessions.Interfaces
{
    public interface ICKeySessionManager
    {
        bool IsAllowedToAutomaticallyAuthenticate();

        void RegisterAuthentication(ProtectedString pin);
        void ClearAuthentication();

        ProtectedString GetPINToAuthenticate();
    }
}
