/*
 * Reconfigures the network protocols of a local SQL Server instance through SQLServerManager.
 * SQLProtocols initializes the manager if needed, looks up the instance, disables TCP and stops
 * the instance, then EnableSQLEngine sets shared memory and TCP on, sets the requested TCP port
 * and starts the instance again. Each protocol setting is changed only when its current value
 * differs from the one wanted.
 */
using System;
using System.Linq;

namespace ElvoTor.Managers.Database.SQLServer
{
    public static class SQLUtils
    {
        public static bool SQLProtocols(int tcpPort)
        {
            // The manager is initialized once, on first use, before any instance lookup.
            if (SQLServerManager.InitRequired)
                SQLServerManager.Init("");

            var instanceName = SQLServerManager.GetInstancesNames(32).Where(x => x.ToUpper() == "SQLEXPRESS").FirstOrDefault();

            instanceName = SQLServerManager.GetInstancesNames(64).Where(x => x.ToUpper() == "SQLSERVER").FirstOrDefault();
            // Returns false without touching the instance when no instance named SQLSERVER is
            // found (case-insensitive).
            if (string.IsNullOrEmpty(instanceName))
                return false;

            // With TCP now off, EnableSQLEngine finds currentTcpEnabled false, which differs from
            // the requested true, so it switches TCP back on with the new port in place.
            var setTcpResult = SQLServerManager.SetTCPIsEnabled(false);
            var stopResult = SQLServerManager.StopInstance();


            return EnableSQLEngine(instanceName, true, tcpPort, true);
        }

        private static bool EnableSQLEngine(string instanceName, bool tcpEnabled, int tcpPort, bool sharedEnabled)
        {
            var result = SQLServerManager.StopInstance();

            bool currentSharedEnabled = SQLServerManager.GetSharedIsEnabled();
            // The setter is passed the negation of the current value, which equals the requested
            // value only because it runs when the two differ: current false, wanted true, sets
            // !false = true.
            if (currentSharedEnabled != sharedEnabled)
                result = SQLServerManager.SetSharedIsEnabled(!currentSharedEnabled);

            bool currentTcpEnabled = SQLServerManager.GetTCPIsEnabled();
            if (currentTcpEnabled != tcpEnabled)
                result = SQLServerManager.SetTCPIsEnabled(!currentTcpEnabled);

            int currentTcpPort = SQLServerManager.GetTCPPort();
            if (currentTcpPort != tcpPort)
                currentTcpPort = SQLServerManager.SetTCPPort(tcpPort);

            // The instance stays stopped while the settings change and starts only after all of
            // them are written.
            result = SQLServerManager.StartInstance();

            return true;
        }
    }
}
