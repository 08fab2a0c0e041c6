/*
 * Checks whether the process holds administrator rights and, if not, starts the same executable
 * again elevated through the runas verb. GetLoggedUserCredentials first stores an optional first
 * command-line argument in IOManager.LoggedUserPath. It returns true only when the current process
 * already runs as administrator; after launching an elevated copy, or failing to, it returns
 * false.
 */
using System;
using System.Diagnostics;
using System.Security.Principal;
using System.IO;
using Microsoft.Win32;
using WPFInstaller.Managers.Logs.Interfaces;
using WPFInstaller.Utils.DependencyInjection;
using WPFInstaller.Managers.Installation;

namespace WPFInstaller.Utils.Installation
{
    public class WindowsUtils
    {
        public WindowsUtils()
        {
        }

        /// <summary>
        /// Tests the current Windows identity for the built-in Administrators role, as
        /// IsAdministrator also does; under UAC a non-elevated token is not counted as in the role.
        /// </summary>
        public static bool IsRunAsAdmin()
        {
            WindowsIdentity identity = WindowsIdentity.GetCurrent();
            WindowsPrincipal principal = new WindowsPrincipal(identity);
            return principal.IsInRole(WindowsBuiltInRole.Administrator);

        }

        /// <summary>
        /// Check to see if the current user has admin privileges. 
        /// </summary>
        /// <returns></returns>
        public static bool IsAdministrator()
        {
            var identity = WindowsIdentity.GetCurrent();
            var principal = new WindowsPrincipal(identity);
            return principal.IsInRole(WindowsBuiltInRole.Administrator);
        }

        /// <summary>
        /// Read in the first argument (if it exists)
        /// Check to see if the exe has admin privileges
        /// </summary>
        /// <returns></returns>
        public static bool GetLoggedUserCredentials()
        {
            ServiceLocator.Current.GetService<ILogManager>().LogTechnical("Getting logged user credentials...");
            string[] args = Environment.GetCommandLineArgs();
            // args[0] is the program itself, so args[1] is the first real argument; the elevated
            // restart below puts the local application data folder in that position.
            if (args.Length > 1)
            {
                IOManager.LoggedUserPath = args[1];
            }

            if (!IsRunAsAdmin())
            {
                ServiceLocator.Current.GetService<ILogManager>().LogTechnical("...Setup is NOT running as admin (insufficient rights...)");
                ProcessStartInfo proc = new ProcessStartInfo();
                proc.UseShellExecute = true;
                proc.WorkingDirectory = Environment.CurrentDirectory;
                // MainModule.FileName is a full path, so Path.Combine returns it unchanged.
                proc.FileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName);
                proc.Verb = "runas";
                // The quotes keep a folder path containing spaces as a single argument.
                proc.Arguments = "\"" + Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\"";

                try
                {
                    // A started elevated copy and a failed start both return false; only the log
                    // line differs.
                    Process.Start(proc);
                }
                catch
                {
                    ServiceLocator.Current.GetService<ILogManager>().LogTechnical("Failed. Aborting installation...");
                    return false;
                    // The user refused to allow privileges elevation.
                }
                ServiceLocator.Current.GetService<ILogManager>().LogTechnical("Aborting current user setup and opening setup again as admin...");
                return false;
            }
            else
            {
                ServiceLocator.Current.GetService<ILogManager>().LogTechnical("...Setup is running as admin");
                return true;
            }

        }
    }
}
