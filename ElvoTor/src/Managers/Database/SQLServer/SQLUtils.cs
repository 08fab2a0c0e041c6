using System;
using System.Linq;

namespace ElvoTor.Managers.Database.SQLServer
{
    /// <summary>
    /// Reconfigures the local SQL Server instance's network protocols through SQLServerManager and
    /// restarts it.
    /// </summary>
    public static class SQLUtils
    {
        public static bool SQLProtocols(int tcpPort)
        {
            if (SQLServerManager.InitRequired)
                SQLServerManager.Init("");

            // The 32-bit lookup result is overwritten before use; only the 64-bit lookup below
            // decides the outcome.
            var instanceName = SQLServerManager.GetInstancesNames(32).Where(x => x.ToUpper() == "SQLEXPRESS").FirstOrDefault();

            instanceName = SQLServerManager.GetInstancesNames(64).Where(x => x.ToUpper() == "SQLSERVER").FirstOrDefault();
            // Returns false without touching the instance when no instance named SQLSERVER is
            // found (case-insensitive).
            if (string.IsNullOrEmpty(instanceName))
                return false;

            var r1 = SQLServerManager.SetTCPIsEnabled(false);
            var r2 = SQLServerManager.StopInstance();


            return EnableSQLEngine(instanceName, true, tcpPort, true);
        }

        /// <summary>
        /// Stops the instance, brings shared memory, TCP and port to the requested values, then
        /// starts it again; results of the manager calls are ignored and true is always returned.
        /// </summary>
        private static bool EnableSQLEngine(string instanceName, bool tcpEnabled, int tcpPort, bool sharedEnabled)
        {
            var r1 = SQLServerManager.StopInstance();

            bool __sharedEnabled = SQLServerManager.GetSharedIsEnabled();
            // Each setting is toggled only when it differs, so a matching setting is left
            // untouched.
            if (__sharedEnabled != sharedEnabled)
                r1 = SQLServerManager.SetSharedIsEnabled(!__sharedEnabled);

            bool __tcpEnabled = SQLServerManager.GetTCPIsEnabled();
            if (__tcpEnabled != tcpEnabled)
                r1 = SQLServerManager.SetTCPIsEnabled(!__tcpEnabled);

            int __tcpPort = SQLServerManager.GetTCPPort();
            if (__tcpPort != tcpPort)
                __tcpPort = SQLServerManager.SetTCPPort(tcpPort);

            r1 = SQLServerManager.StartInstance();

            return true;
        }
    }
}
