using System;
using System.Security;
using WPFInstaller.Managers.Base;
using WPFInstaller.Types;

namespace WPFInstaller.Managers.Installation.Interfaces
{
    /// <summary>
    /// Interface that defines the base installer manager.
    /// </summary>
    public interface IInstallerManager : IManagerBase, IDisposable
    {
        /// <summary>
        /// Gets the secure key to decrypt the file.
        /// </summary>
        SecureString Key { get; }

        /// <summary>
        /// Check if there is installed SQL Server.
        /// </summary>
        bool InstalledSQLServer();

        /// <summary>
        /// Install a component.
        /// </summary>
        InstallResultType Install(String sourceDir, Boolean client, Boolean instance, Boolean tool, Boolean install, Boolean uninstall);

        /// <summary>
        /// Both lookups take the product as a plain string. The second also needs an open parent
        /// registry key from Microsoft.Win32, which the caller must supply.
        /// </summary>
        string InstalledProductVersion(string product);
        string FindCurrentPath(string product, string registry_key, Microsoft.Win32.RegistryKey regParent);
    }
}
