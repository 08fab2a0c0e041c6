/*
 * Labels installation steps, with None and Done beside the component-specific steps.
 */
namespace WPFInstaller.Types
{
    public enum InstallStepType
    {
        None,
        Done,
        SQLServer,
        SQLProtocols,
        Install,
        Uninstall,
        Update,
        Gemalto,
        UninstallSQL
    }
}
