/*
 * Keeps the CKey PIN in memory so later operations can authenticate without asking for it again.
 * Registering or clearing the PIN also resets the shared idle flag in ProgramContext. Automatic
 * authentication is allowed only while a PIN is stored and that flag is not set.
 * GetPINToAuthenticate returns the stored value as it is, null included, without checking the
 * flag.
 */
using ElvoTor.Context;
using ElvoTor.Managers.Base;
using ElvoTor.Managers.CKeySessions.Interfaces;
using ElvoTor.Utils.Security;
using ElvoTor.Services.Interfaces;

namespace ElvoTor.Managers.CKeySessions
{
    public class CKeySessionManager : ManagerBase, ICKeySessionManager
    {
        /// <summary>
        /// Null until RegisterAuthentication runs and again after ClearAuthentication; a stored
        /// value is the first condition for automatic authentication.
        /// </summary>
        private ProtectedString CurrentCKeyPasswordString;

        public CKeySessionManager()
        {

        }

        public bool IsAllowedToAutomaticallyAuthenticate()
        {
            // Si no ha habido autenticación todavía
            if (CurrentCKeyPasswordString == null)
            {
                return false;
            }

            // Comprobamos si tenemos blockeado el uso del pin por otros motivos
            if(ProgramContext.Current.Security.ForceCKeyPinBecauseIdle == true)
            {
                return false;
            }

            return true;
        }

        public void RegisterAuthentication(ProtectedString pin)
        {
            // Resetting the idle flag means a fresh PIN entry lifts an earlier idle block, so the
            // next IsAllowedToAutomaticallyAuthenticate call can return true.
            ProgramContext.Current.Security.ForceCKeyPinBecauseIdle = false;
            this.CurrentCKeyPasswordString = pin;
        }

        public void ClearAuthentication()
        {
            ProgramContext.Current.Security.ForceCKeyPinBecauseIdle = false;
            this.CurrentCKeyPasswordString = null;
        }

        public ProtectedString GetPINToAuthenticate()
        {
            return this.CurrentCKeyPasswordString;
        }
    }
}
