/*
 * Outcomes returned by IInstallerManager.Install: OK, Reboot or Error.
 */
namespace WPFInstaller.Types
{
    public enum InstallResultType
    {
        OK,
        Reboot,
        Error,
    }
}
