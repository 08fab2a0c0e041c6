/*
 * There is no None member, so Business (0) is the default value.
 */
namespace ElvoTor.Managers.Logs.Types
{
    public enum LogMode
    {
        Business,
        Technical,
        Command,
        Installer,
        Remote
    }
}
