/*
 * Declares a password check that also receives the attempt count, and retrieval of the full-backup
 * password as a ProtectedString.
 */
using ElvoTor.Utils.Security;

namespace ElvoTor.Actions.Interfaces
{
    public interface IPasswordActions
    {
        bool CheckPassword(ProtectedString password, int numAttempts);

        ProtectedString GetPasswordForFullBackups();
    }
}
