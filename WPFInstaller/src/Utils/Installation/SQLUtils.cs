/*
 * Prepares a SQL Server instance for the installer: it reads the highest major version under a
 * registry key, rewrites the connection file, and reconfigures network protocols. SQLProtocols
 * picks an instance name and hands it to SQLProtocolsEditMode. That method stops the instance,
 * aligns shared memory and TCP, then walks up from a base TCP port until a start succeeds. The
 * winning port is written, with the machine and instance names, through DBConnectionFile. Progress
 * goes to the log and dialog services obtained from ServiceLocator.
 */
using Microsoft.Win32;
using System;
using System.ServiceProcess;
using System.Security.Principal;
using System.DirectoryServices;
using System.Collections.Generic;
using System.Linq;
using ElvoTor.Managers.Database.DataModel;
using WPFInstaller.DBConnection;
using WPFInstaller.Managers.Logs.Interfaces;
using WPFInstaller.Managers.MessageDialogs.Interfaces;
using WPFInstaller.Utils.DependencyInjection;
using WPFInstaller.Managers.Installation;
using WPFInstaller.Utils.Installation;
using System.Net.Configuration;
using System.Security;
using WPFInstaller.Properties;
using System.IO;

namespace WPFInstaller.Utils.Installation
{
    public static class SQLUtils
    {
        /// <summary>
        /// Keeps the largest subkey name that parses as an integer and returns it only when it is
        /// 12 or more; a null key or only smaller values give an empty string. Example: subkeys 11,
        /// 13 and Foo give 13.
        /// </summary>
        public static string GetSQLServerVersions(RegistryKey key)
        {
            int maxVersion = 0;
            if (key != null)
            {
                string[] instanceNames = key.GetSubKeyNames();

                for (int i = 0; i < instanceNames.Length; i++)
                {
                    int version = 0;
                    if (Int32.TryParse(instanceNames[i], out version))
                    {
                        maxVersion = Math.Max(maxVersion, version);
                    }
                }
            }

            if (maxVersion >= 12)
            {
                return maxVersion.ToString();
            }

            return "";
        }




        /// <summary>
        /// A null result from DBConnectionFile.ConvertDBConnectionFile leaves the file as it is.
        /// </summary>
        public static void ConvertDBConnectionFile()
        {
            DatabaseConnectionInformation dbConn = DBConnectionFile.ConvertDBConnectionFile();
            if (dbConn != null)
            {
                DBConnectionFile.GenerateDBConnectionFile(dbConn);
            }
        }

        public static 
            bool SQLProtocols(bool showMessage = false, bool newMigrated = false)
        {
            // Init runs only when the manager reports it is required, and before instance names
            // are read.
            if (SQLServerManager.InitRequired)
            {
                SQLServerManager.Init("");
            }

            string instanceName;

            bool hasWinSrvr2016App = false;
            // Any Windows Installer subdirectory whose path contains SQLEXPRESS (case-sensitive)
            // sets the flag. EnumerateDirectories throws if the folder cannot be read, and that
            // exception is not caught here.
            List<string> subDirs = new List<string>(Directory.EnumerateDirectories(@"C:\Windows\Installer\"));

            foreach (string dir in subDirs)
            {
                if (dir.Contains("SQLEXPRESS"))
                {
                    hasWinSrvr2016App = true;
                }
            }
           
            // The flag together with newMigrated false selects SQLEXPRESS, otherwise the other
            // name. Names are upper-cased before comparing, and FirstOrDefault gives null when
            // none match.
            if (hasWinSrvr2016App && !newMigrated)
            {
                instanceName = SQLServerManager.GetInstancesNames().Where(I => I.ToUpper() == "SQLEXPRESS").FirstOrDefault();
            }
            else
            {
                instanceName = SQLServerManager.GetInstancesNames().Where(I => I.ToUpper() == "TELERIKBI").FirstOrDefault();
            }

            if (!String.IsNullOrEmpty(instanceName))
            {
                // Requests TCP on, shared memory on and base port 1433, and passes the flags on so
                // the same instance name goes into the connection file.
                return SQLProtocolsEditMode(instanceName,true, 1433, true, showMessage, hasWinSrvr2016App, newMigrated);
            }
            else
            {
                ServiceLocator.Current.GetService<ILogManager>().LogTechnical("No instance found!");
                if (showMessage)
                {
                    ServiceLocator.Current.GetService<IMessageDialogManager>().ShowInformation("No Moedl 2.0 Instance found. What we're gonna do (Enable TCP, Update TCP Ports) while instance object doesn't exist on this Host? :)");
                }
                return false;
            }
        }

        private static
            bool
            SQLProtocolsEditMode(string instanceName, 
                bool isTcpEnable, 
                int port, 
                bool isSharedMemory, 
                bool showMessage, 
                bool hasWinSrvr2016App = false, 
                bool newMigrated = false)
        {
            ServiceLocator.Current.GetService<ILogManager>().LogTechnical("Check if user is Administrator...");

            // Without administrator rights an error dialog is shown whatever showMessage says, and
            // nothing is changed.
            if (!new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator))
            {
                ServiceLocator.Current.GetService<IMessageDialogManager>().ShowError(Resources.pnl_preinstallation_insufficient_privileges);
                return false;
            }
            
            ServiceLocator.Current.GetService<ILogManager>().LogTechnical("SQLProtocolsEditMode");
            try
            {
                // Stopping comes first; if it fails, the method returns before any setting
                // changes.
                if (!SQLServerManager.StopInstance())
                {
                    ServiceLocator.Current.GetService<IMessageDialogManager>().ShowError(Resources.sql_instance_not_turned_off);
                    return false;
                }

                bool isSuccessful = false;

                bool isSharedIsEnabled = SQLServerManager.GetSharedIsEnabled();
                // Each setting is toggled only when its current value differs from the requested
                // one.
                if (isSharedIsEnabled != isSharedMemory)
                {
                    bool b = SQLServerManager.SetSharedIsEnabled(!isSharedIsEnabled); //Make sure toggle didnt happen
                }

                bool isTCPIsEnabled = SQLServerManager.GetTCPIsEnabled();
                if (isTCPIsEnabled != isTcpEnable)
                {
                    bool b = SQLServerManager.SetTCPIsEnabled(!isTCPIsEnabled); //Make sure toggle didnt happen
                }

                // Tries port through port + 4, so from 1433 that is 1433 to 1437, stopping the
                // instance again before each retry.
                int mAttempts = 5;

                int newPort = port;

                for (int i = 0; i < mAttempts; ++i)
                {
                    if (i > 0)
                    {
                        bool b = SQLServerManager.StopInstance();
                    }

                    if (SQLServerManager.GetTCPPort() != port + i)
                    { 
                        int ret = SQLServerManager.SetTCPPort(port + i);
                    }
                    
                    ServiceLocator.Current.GetService<ILogManager>().LogTechnical("Trying Port " + (port + i).ToString());
                    
                    
                    
                    // The first successful start ends the loop and keeps port + i; if 1433 and
                    // 1434 fail and 1435 starts, newPort is 1435.
                    isSuccessful = SQLServerManager.StartInstance();
                    if(isSuccessful)
                    {
                        newPort = port + i;
                        break;
                    }
                }

                // After five failed starts the range is logged, and it is shown as a dialog only
                // when showMessage is true.
                if(!isSuccessful)
                {
                    ServiceLocator.Current.GetService<ILogManager>().LogTechnical("Failed to start SQL Server using port " + port.ToString() + "-" + (port + mAttempts - 1).ToString() + ". Your machine has other servers using ports which can't be used for Telerik BI");
                    if (showMessage)
                    {
                        ServiceLocator.Current.GetService<IMessageDialogManager>().ShowError("Unable to start SQL Server: " + Environment.NewLine +  @"Failed to start SQL Server using port " + port.ToString() + @"-" + (port + mAttempts - 1).ToString() + @". Your machine has other servers using ports which can't be used for Telerik BI");
                    }
                    return false;
                }


                ServiceLocator.Current.GetService<ILogManager>().LogTechnical("Port found: " + newPort.ToString());
                
                // Mirrors the instance choice in SQLProtocols, naming SQLExpress only when the
                // folder flag is set and newMigrated is false. The fourth value is
                // InstallerManager.Key passed through StringUtils.ConvertToUnsecureString.
                if(!hasWinSrvr2016App || newMigrated)
                {
                    DBConnectionFile.GenerateDBConnectionFile(new DatabaseConnectionInformation(Environment.MachineName, @"TelerikBI", @"PowerBiUser", StringUtils.ConvertToUnsecureString(new InstallerManager().Key), newPort.ToString()));
                }
                else
                {
                    DBConnectionFile.GenerateDBConnectionFile(new DatabaseConnectionInformation(Environment.MachineName, @"SQLExpress", @"PowerBiUser", StringUtils.ConvertToUnsecureString(new InstallerManager().Key), newPort.ToString()));
                }
                
            }
            catch
            {
                // Any exception in the steps above, including the connection file write, ends in
                // an error dialog and false, whatever showMessage is.
                ServiceLocator.Current.GetService<IMessageDialogManager>().ShowError(Resources.sql_instance_not_turned_on );
                return false;
            }
            return true;
        }
    }
}
