/*
 * Event data holding a ProtectedString password to be checked. It inherits an OK flag that starts
 * false and a Cancel flag.
 */
using ElvoTor.Utils.Security;

namespace ElvoTor.FileFormats.SGUFIEngine.EventArguments
{
    public class SGUFICheckPasswordEventArgs : SGUFIRequestedEventArgs
    {
        public SGUFICheckPasswordEventArgs(ProtectedString password) : base()
        {
            Password = password;
        }

        public ProtectedString Password { get; private set; }
    }
}
