/*
 * Maps a raw status byte to an authentication status. Only the high four bits count, and any
 * nonzero high nibble means authenticated.
 */
using ElvoTor.CLIQApi.Types;

namespace ElvoTor.CLIQ.CLIQObjects
{
    public class CLIQAuthenticationStatus
    {
        public CLIQAuthenticationStatus()
        {

        }

        public CLIQAPIAuthenticationStatus FromByte(byte status)
        {
            // Clears the low nibble, so 0x0F gives NotAuthenticated and 0x10 gives Authenticated.
            status = (byte)(status & 0xF0);
            switch (status)
            {
                case 0x00:
                    return CLIQAPIAuthenticationStatus.NotAuthenticated;
                default:
                    return CLIQAPIAuthenticationStatus.Authenticated;
            }
        }
    }
}
