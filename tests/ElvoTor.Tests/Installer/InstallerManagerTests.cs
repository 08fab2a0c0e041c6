extern alias Installer;
using System;
using System.Reflection;
using System.Security;
using Microsoft.Win32;
using Installer::WPFInstaller.Managers.Installation;
using Installer::WPFInstaller.Utils.Installation;
using Xunit;

namespace ElvoTor.Tests.Installer
{
    // Writes go to the current user's registry (on Mono a file-backed emulation); every key the
    // test adds is deleted again.
    public class InstallerManagerTests : IDisposable
    {
        private const string UninstallPath = @"Software\Microsoft\Windows\CurrentVersion\Uninstall";
        private readonly string product = "elvotortests" + Guid.NewGuid().ToString("N");
        private readonly string createdRoot;

        public InstallerManagerTests()
        {
            // The first key of the path that is missing now is the one to delete afterwards.
            string path = "";
            foreach (string part in UninstallPath.Split('\\'))
            {
                path = path == "" ? part : path + "\\" + part;
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(path))
                {
                    if (key == null) { createdRoot = path; break; }
                }
            }
        }

        public void Dispose()
        {
            Registry.CurrentUser.DeleteSubKeyTree(createdRoot ?? UninstallPath + "\\d:" + product + "_2.5.1", false);
            Registry.CurrentUser.DeleteSubKeyTree(createdRoot ?? UninstallPath + "\\{" + product + "}", false);
        }

        [Fact]
        public void AnInstalledClientsUninstallEntryGivesTheVersionToUpdateFromItsFolderAndItsGuid()
        {
            var manager = new InstallerManager();
            Assert.Equal("", manager.InstalledProductVersion(product));
            Assert.Equal("", StringUtils.GetGUID(product));

            using (RegistryKey entry = Registry.CurrentUser.CreateSubKey(UninstallPath + "\\d:" + product + "_2.5.1"))
            {
                entry.SetValue("Product=" + product + ",Version=\"2.5.1\",Culture=neutral", "");
            }
            using (RegistryKey entry = Registry.CurrentUser.CreateSubKey(UninstallPath + "\\{" + product + "}"))
            {
                entry.SetValue("DisplayName", product);
            }

            Assert.Equal("2.5.1", manager.InstalledProductVersion(product));
            Assert.Equal("{" + product + "}", StringUtils.GetGUID(product));
            // The folder is the key name before the product (Mono's registry keeps no '/' in key names).
            Assert.Equal("d:", manager.FindCurrentPath(product, UninstallPath, Registry.CurrentUser));
        }

        [Fact]
        public void TheEULAMustBeAcceptedForANewInstallOrAnUpdateFromBelowTheVersionThatHadNone()
        {
            MethodInfo mustAccept = typeof(InstallerManager).GetMethod("userMustAcceptEULA", BindingFlags.NonPublic | BindingFlags.Instance);
            var manager = new InstallerManager();
            Func<string, bool> must = version => (bool)mustAccept.Invoke(manager, new object[] { version });

            // The version without EULA is 1.0.0.
            Assert.True(must(""));
            Assert.True(must("0.9.9"));
            Assert.False(must("1.0.0"));
            Assert.False(must("1.0"));
            Assert.False(must("2.0.0.1"));
        }

        [Fact]
        public void SQLServerCountsAsInstalledByItsHighestVersionFrom12On()
        {
            string versions = @"Software\" + product;
            try
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(versions))
                {
                    key.CreateSubKey("11").Close();
                    Assert.Equal("", SQLUtils.GetSQLServerVersions(key));
                    key.CreateSubKey("130").Close();
                    key.CreateSubKey("110").Close();
                    key.CreateSubKey("Setup").Close();
                    Assert.Equal("130", SQLUtils.GetSQLServerVersions(key));
                }
                Assert.Equal("", SQLUtils.GetSQLServerVersions(null));
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(versions, false);
            }
        }

        [Fact]
        public void TheDatabaseInstanceToUninstallIsFoundByItsUninstallEntry()
        {
            using (RegistryKey entry = Registry.CurrentUser.CreateSubKey(UninstallPath + "\\{" + product + "}"))
            {
                entry.SetValue("DisplayName", "SQLExpress");
                entry.SetValue("InstallLocation", @"Software\Microsoft\Microsoft SQL Server");
            }
            Assert.Contains("{" + product + "}", StringUtils.GetDBInstanceGUID());

            using (RegistryKey entry = Registry.CurrentUser.CreateSubKey(UninstallPath + "\\{" + product + "}"))
            {
                entry.SetValue("InstallLocation", @"Software\Microsoft\SQL Server");
            }
            Assert.Contains("{" + product + "}", StringUtils.GetDBInstanceGUID2());
        }

        [Fact]
        public void TheStoredSQLServerPasswordIsShiftedBackBeforeSetupGetsIt()
        {
            var stored = new SecureString();
            foreach (char c in "Xf%") stored.AppendChar(c);

            Assert.Equal("Sa ", StringUtils.ConvertToUnsecureString(stored));
        }
    }
}
