/*
 * Connection state of a remote PD; 0, Unknown, is the default.
 */
namespace ElvoTor.Types.RemotePDs
{
    public enum ConnectionStatus
    {
        Unknown         = 0,
        NotConnected    = 1,
        Connected       = 2,
        Disabled        = 3
    }
}
