/*
 * Uninstall choice: Cancel, remove the client, or remove client and instance.
 */
namespace WPFInstaller.Types
{
    public enum UninstallOptionsResultType
    {
        Cancel,
        UninstallClient,
        UninstallClientAndInstance,
    }
}
