/*
 * Manages a local SQL Server instance for the installer through the SMO WMI provider and the
 * Windows service controller. GetInstancesNames or GetInstance should run first, because they fill
 * the shared static fields for the WMI machine and the selected instance. Every protocol, port and
 * service method then works on that selected instance. Protocol and port setters write through
 * SMO, call Alter and then re-read the value, so callers get what was stored. Service methods map
 * the instance to its Windows service name and wait up to 10 seconds for each state change.
 * Failures are mostly caught and turned into false, -1 or an empty result, often after logging
 * through the service locator's log manager.
 */
using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.Smo.Wmi;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Management;
using System.Security.Principal;
using System.ServiceProcess;
using WPFInstaller.Utils.DependencyInjection;

namespace WPFInstaller.Managers.Installation
{
    public static class SQLServerManager
    {
        /// <summary>
        /// The instance chosen by GetInstancesNames or GetInstance. It stays null until one of them
        /// finds a match, and every service, protocol and port method reads it.
        /// </summary>
        private static ServerInstance instance;
        /// <summary>
        /// WMI view of the local machine, replaced on each Init, GetInstancesNames and GetInstance
        /// call. Its null state drives InitRequired.
        /// </summary>
        private static ManagedComputer objectSQLMachine;
        /// <summary>
        /// Set only when the 64-bit scan finds MSSQLSERVER or SQLEXPRESS, and never cleared. Later
        /// GetInstance calls therefore start with the 64-bit provider.
        /// </summary>
        private static bool is64BitsComputer;

        /// <summary>
        /// Returns true only if a connection with the given string opens. Any exception gives
        /// false, including a malformed string rejected by the SqlConnection constructor. The
        /// string and the outcome are echoed to the console.
        /// </summary>
        public static bool TestConnection(string con)
        {
            try
            {
                var Connection = new SqlConnection(con);
                Console.WriteLine();
                Console.WriteLine(con);
                Console.Write("Checando string de conexão DB ... ");
                Connection.Open();
                Console.WriteLine("Sucesso");
                Console.WriteLine();
                return true;
            }
            catch
            {
                Console.WriteLine("Falha");
                Console.WriteLine();
                return false;
            }
        }

        /// <summary>
        /// True until Init, GetInstancesNames or GetInstance has assigned the WMI machine object.
        /// </summary>
        public static bool InitRequired => (objectSQLMachine is null);

        /// <summary>
        /// A named instance runs as the service "MSSQL$" plus its name, e.g. "SQLEXPRESS" gives
        /// "MSSQL$SQLEXPRESS"; the default instance runs as "MSSQLSERVER". Returns an empty string
        /// when no instance is selected or the service cannot be queried.
        /// </summary>
        public static string GetStatus()
        {
            string result = "";

            if (instance != null)
            {
                try
                {
                    ServiceController ctl = new ServiceController(InstanceServiceName());
                    result = ctl.Status.ToString();
                }
                catch
                {

                }
            }

            return result;
        }

        public static bool GetSharedIsEnabled()
        {
            bool result = false;
            try
            {
                // "NP" is the Named Pipes protocol. With no instance selected, sp is null, so
                // reading IsEnabled throws; the exception is logged and false is returned.
                var sp = instance?.ServerProtocols["NP"];
                result = sp.IsEnabled;
            }
            catch (Exception ex)
            {
                ServiceLocator.Current.GetService<Managers.Logs.Interfaces.ILogManager>().LogTechnical("Exceção em ServerManger.GetSharedIsEnabled");
                ServiceLocator.Current.GetService<Managers.Logs.Interfaces.ILogManager>().LogException(ex);
            }

            return result;
        }

        /// <summary>
        /// Writes the Named Pipes flag, commits it with Alter, then re-reads it, so the return is
        /// the stored state rather than Value. Any failure, including having no selected instance,
        /// is logged and returns false.
        /// </summary>
        public static bool SetSharedIsEnabled(bool Value)
        {
            bool result = false;
            try
            {
                var sp = instance.ServerProtocols["NP"];
                sp.IsEnabled = Value;
                sp.Alter();

                //Reload
                result = GetSharedIsEnabled();
            }
            catch (Exception ex)
            {
                ServiceLocator.Current.GetService<Managers.Logs.Interfaces.ILogManager>().LogTechnical("Exceção em ServerManger.SetSharedIsEnabled");
                ServiceLocator.Current.GetService<Managers.Logs.Interfaces.ILogManager>().LogException(ex);
            }

            return result;
        }

        public static bool GetTCPIsEnabled()
        {
            bool result = false;
            try
            {
                // Same pattern as GetSharedIsEnabled for TCP/IP: false also covers having no
                // instance or a failed lookup.
                var sp = instance?.ServerProtocols["TCP"];
                result = sp.IsEnabled;
            }
            catch (Exception ex)
            {
                ServiceLocator.Current.GetService<Managers.Logs.Interfaces.ILogManager>().LogTechnical("Exceção em ServerManger.GetTCPIsEnabled");
                ServiceLocator.Current.GetService<Managers.Logs.Interfaces.ILogManager>().LogException(ex);
            }

            return result;
        }

        /// <summary>
        /// TCP counterpart of SetSharedIsEnabled; the returned flag comes from a fresh read after
        /// Alter.
        /// </summary>
        public static bool SetTCPIsEnabled(bool Value)
        {
            bool result = false;
            try
            {
                var sp = instance.ServerProtocols["TCP"];
                sp.IsEnabled = Value;
                sp.Alter();

                //Reload
                result = GetTCPIsEnabled();
            }
            catch (Exception ex)
            {
                ServiceLocator.Current.GetService<Managers.Logs.Interfaces.ILogManager>().LogTechnical("Exceção em ServerManger.SetTCPIsEnabled");
                ServiceLocator.Current.GetService<Managers.Logs.Interfaces.ILogManager>().LogException(ex);
            }

            return result;
        }

        /// <summary>
        /// Reads the port of the "IPAll" address entry. Returns -1 when no instance is selected, no
        /// IPAll entry exists, or the value is not a number: "1433" gives 1433, while an empty
        /// TcpPort string gives -1.
        /// </summary>
        public static int GetTCPPort()
        {
            var port = -1;
            try
            {
                foreach (ServerIPAddress item in instance?.ServerProtocols["TCP"]?.IPAddresses)
                {
                    if (string.Equals(item.Name, "IPAll"))
                    {
                        item.IPAddressProperties["Enabled"].Value = "1";
                        if (int.TryParse((string)item.IPAddressProperties["TcpPort"].Value, out var val)) port = val;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                ServiceLocator.Current.GetService<Managers.Logs.Interfaces.ILogManager>().LogTechnical("Exceção em ServerManger.GetTCPPort");
                ServiceLocator.Current.GetService<Managers.Logs.Interfaces.ILogManager>().LogException(ex);
            }

            return port;
        }

        /// <summary>
        /// Sets the IPAll TCP port, commits it with Alter and returns the port read back
        /// afterwards, so the caller can compare it with the requested value. On failure it returns
        /// a fresh read, or -1 if that read also fails.
        /// </summary>
        public static int SetTCPPort(int port)
        {

            try
            {
                var sp = instance?.ServerProtocols["TCP"];

                foreach (ServerIPAddress item in sp?.IPAddresses)
                {
                    if (string.Equals(item.Name, "IPAll"))
                    {
                        item.IPAddressProperties["Enabled"].Value = "1";

                        // Read before TcpPort is overwritten so the console line shows the
                        // previous value, e.g. "de 1433 para 1500".
                        var oldPort = GetTCPPort();

                        item.IPAddressProperties["TcpPort"].Value = port.ToString();

                        Console.WriteLine($"mudando porta DB de {oldPort.ToString()} para {port.ToString()}");

                        // Alter on the protocol object commits the Enabled and TcpPort values just
                        // set on its IPAll entry.
                        sp.Alter();

                        break;
                    }
                }

                // When no IPAll entry exists nothing is written, and this simply returns the
                // current port.
                return GetTCPPort();
            }
            catch
            {
                try
                {
                    return GetTCPPort();
                }
                catch
                {
                    return -1;
                }
            }
        }

        /// <summary>
        /// Stop, then start. Failures show up only as the log entries StopInstance and
        /// StartInstance write.
        /// </summary>
        public static void RestartInstance()
        {
            var answ = StopInstance();
            var answ2 = StartInstance();
        }

        /// <summary>
        /// Switches a disabled service to Automatic start through WMI's Win32_Service
        /// ChangeStartMode method. Services in any other start mode are left unchanged, and errors,
        /// such as an unknown service name, propagate to the caller.
        /// </summary>
        public static void EnableService(string serviceName)
        {
            try
            {
                ServiceController ctl = new ServiceController(serviceName);
                if (ctl.StartType == System.ServiceProcess.ServiceStartMode.Disabled)
                {
                    // Service is disabled, enable it (set it to Automatic) using WMI
                    ManagementObject svc = new ManagementObject(string.Format("Win32_Service.Name='{0}'", serviceName));
                    var oA = svc.InvokeMethod("ChangeStartMode", new object[] { "Automatic" });
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }


        /// <summary>
        /// Makes sure the SQL Server Browser service runs. A stopped service is first switched to
        /// Automatic if it was disabled, a paused one is continued, and a stopped one is started,
        /// each wait lasting at most 10 seconds. A service already in StartPending is not waited
        /// for, so true can return before it runs; any error or wait timeout gives false.
        /// </summary>
        public static bool StartSQLBrowser()
        {
            try
            {
                // Open the service.
                ServiceController ServiceCtl = new ServiceController("SQLBrowser");
                if (ServiceCtl.Status == ServiceControllerStatus.Stopped)
                {
                    EnableService("SQLBrowser");
                }

                if (ServiceCtl.CanPauseAndContinue)
                {
                    if (ServiceCtl.Status == ServiceControllerStatus.Paused || ServiceCtl.Status == ServiceControllerStatus.PausePending)
                    {
                        ServiceCtl.Continue();
                        ServiceCtl.WaitForStatus(ServiceControllerStatus.Running, new System.TimeSpan(0, 0, 10));
                    }
                }

                // Start the service if it is not running.
                if (ServiceCtl.Status != ServiceControllerStatus.Running)
                {
                    // Start the service unless it is already starting.
                    if (ServiceCtl.Status != ServiceControllerStatus.StartPending)
                    {
                        // Start the service, and wait until its status is "Running".
                        ServiceCtl.Start();

                        ServiceCtl.WaitForStatus(ServiceControllerStatus.Running, new System.TimeSpan(0, 0, 10));

                    }
                }
                return true;
            }
            catch
            {
                return false;
            }
        }


        /// <summary>
        /// Restarts rather than only starts. A running, pending or paused service is stopped first
        /// and then started, each step waiting up to 10 seconds; a timeout or a missing service is
        /// logged and gives false.
        /// </summary>
        public static bool StartInstance()
        {
            try
            {
                ServiceController ServiceCtl = new ServiceController(InstanceServiceName());
                if (ServiceCtl.Status == ServiceControllerStatus.Running | ServiceCtl.Status == ServiceControllerStatus.StartPending | ServiceCtl.Status == ServiceControllerStatus.ContinuePending | ServiceCtl.Status == ServiceControllerStatus.Paused | ServiceCtl.Status == ServiceControllerStatus.PausePending)
                {
                    ServiceCtl.Stop();
                    ServiceCtl.WaitForStatus(ServiceControllerStatus.Stopped, new System.TimeSpan(0, 0, 10));
                }

                ServiceCtl.Start();
                ServiceCtl.WaitForStatus(ServiceControllerStatus.Running, new System.TimeSpan(0, 0, 10));
                return true;
            }
            catch (Exception ex)
            {
                // InstanceServiceName throws when no instance is selected; that exception lands
                // here and selects the second message.
                if (instance != null)
                {
                    ServiceLocator.Current.GetService<Managers.Logs.Interfaces.ILogManager>().LogError("Não foi possivel iniciar a Instancia: " + instance.Name + ". Certifique-se que a instancia existe.");
                }
                else
                {
                    ServiceLocator.Current.GetService<Managers.Logs.Interfaces.ILogManager>().LogError("Instancia selecionada está nula");
                }
                ServiceLocator.Current.GetService<Managers.Logs.Interfaces.ILogManager>().LogException(ex);
                return false;
            }
        }

        /// <summary>
        /// The name comparison ignores case, so an instance named "mssqlserver" also maps to the
        /// default service. The instance must be set, otherwise this throws.
        /// </summary>
        private static string InstanceServiceName()
        {
            return string.Equals(instance.Name, "MSSQLSERVER", StringComparison.OrdinalIgnoreCase) ? "MSSQLSERVER" : "MSSQL$" + instance.Name;
        }

        /// <summary>
        /// Stops the service if it is running, starting, continuing or paused, waiting up to 10
        /// seconds. A service that is already stopped or stop-pending returns true without any
        /// action.
        /// </summary>
        public static bool StopInstance()
        {
            ServiceLocator.Current.GetService<Managers.Logs.Interfaces.ILogManager>().LogTechnical("SQLServerManager.StopInstance");
            try
            {
                ServiceController ServiceCtl = new ServiceController(InstanceServiceName());
                if (ServiceCtl.Status == ServiceControllerStatus.Running | ServiceCtl.Status == ServiceControllerStatus.StartPending | ServiceCtl.Status == ServiceControllerStatus.ContinuePending | ServiceCtl.Status == ServiceControllerStatus.Paused | ServiceCtl.Status == ServiceControllerStatus.PausePending)
                {
                    ServiceCtl.Stop();
                    ServiceCtl.WaitForStatus(ServiceControllerStatus.Stopped, new System.TimeSpan(0, 0, 10));
                }
                return true;
            }
            catch (Exception ex)
            {
                // Reached with a null instance because InstanceServiceName throws before any
                // service call.
                if (instance != null)
                {
                    ServiceLocator.Current.GetService<Managers.Logs.Interfaces.ILogManager>().LogError("Não foi possivel parar a Instancia: " + instance.Name + ". Certifique-se que a instancia existe.");
                }
                else
                {
                    ServiceLocator.Current.GetService<Managers.Logs.Interfaces.ILogManager>().LogError("Instancia selecionada está nula");
                }
                ServiceLocator.Current.GetService<Managers.Logs.Interfaces.ILogManager>().LogException(ex);
                return false;
            }
        }

        /// <summary>
        /// Lists instance names from the WMI provider and auto-selects a preferred instance. The
        /// 64-bit provider is tried first. MSSQLSERVER or SQLEXPRESS found there becomes the
        /// instance (if both exist, the one enumerated later wins) and marks the machine as 64-bit.
        /// If neither is found, or the 64-bit scan throws, the 32-bit provider is scanned as well,
        /// and only MSSQLSERVER is auto-selected there. On an error, whatever names were collected
        /// so far are still returned.
        /// </summary>
        public static List<string> GetInstancesNames()
        {
            ServiceLocator.Current.GetService<Managers.Logs.Interfaces.ILogManager>().LogTechnical("SQLServerManager.GetInstancesNames");
            var instancesNames = new List<string>();
            try
            {
                try
                {
                    ServiceLocator.Current.GetService<Managers.Logs.Interfaces.ILogManager>().LogTechnical("Checando por Instancias x64");
                    objectSQLMachine = new ManagedComputer
                    {
                        ConnectionSettings = { ProviderArchitecture = ProviderArchitecture.Use64bit }
                    };

                    foreach (ServerInstance item in objectSQLMachine.ServerInstances)
                    {
                        instancesNames.Add(item.Name);
                        if (item.Name.ToUpper() == "MSSQLSERVER")
                        {
                            instance = objectSQLMachine.ServerInstances["MSSQLSERVER"];
                            ServiceLocator.Current.GetService<Managers.Logs.Interfaces.ILogManager>().LogTechnical("Encontrado Instancia do SQLServer");
                            is64BitsComputer = true;
                        }
                        if (item.Name.ToUpper() == "SQLEXPRESS")
                        {
                            instance = objectSQLMachine.ServerInstances["SQLEXPRESS"];
                            ServiceLocator.Current.GetService<Managers.Logs.Interfaces.ILogManager>().LogTechnical("Encontrado Instancia do SQLServer");
                            is64BitsComputer = true;
                        }
                    }
                    // Also reached when 64-bit instances exist but none is MSSQLSERVER or
                    // SQLEXPRESS, so their names are listed alongside the 32-bit ones. Because the
                    // flag is static, a true value left by an earlier call skips this scan.
                    if (!is64BitsComputer)
                    {
                        try
                        {
                            ServiceLocator.Current.GetService<Managers.Logs.Interfaces.ILogManager>().LogTechnical("Não é 64bits, checando em x86");
                            objectSQLMachine = new ManagedComputer
                            {
                                ConnectionSettings = { ProviderArchitecture = ProviderArchitecture.Use32bit }
                            };

                            foreach (ServerInstance item in objectSQLMachine.ServerInstances)
                            {
                                instancesNames.Add(item.Name);
                                if (item.Name.ToUpper() == "MSSQLSERVER")
                                {
                                    instance = objectSQLMachine.ServerInstances["MSSQLSERVER"];
                                    ServiceLocator.Current.GetService<Managers.Logs.Interfaces.ILogManager>().LogTechnical("Encontrado Instancia do SQLServer");
                                }
                            }
                        }
                        catch
                        {

                        }
                    }
                }
                catch
                {
                    // Entered when creating or enumerating the 64-bit provider throws; names
                    // already added by the partial 64-bit loop stay in the list.
                    ServiceLocator.Current.GetService<Managers.Logs.Interfaces.ILogManager>().LogTechnical("Falhou x64, checando em x86");
                    objectSQLMachine = new ManagedComputer
                    {
                        ConnectionSettings = { ProviderArchitecture = ProviderArchitecture.Use32bit }
                    };

                    foreach (ServerInstance item in objectSQLMachine.ServerInstances)
                    {
                        instancesNames.Add(item.Name);
                        if (item.Name.ToUpper() == "MSSQLSERVER")
                        {
                            instance = objectSQLMachine.ServerInstances["MSSQLSERVER"];
                            ServiceLocator.Current.GetService<Managers.Logs.Interfaces.ILogManager>().LogTechnical("Encontrado Instancia do SQLServer");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ServiceLocator.Current.GetService<Managers.Logs.Interfaces.ILogManager>().LogError("Erro ao carregar Instancias do SQLServer.");
                ServiceLocator.Current.GetService<Managers.Logs.Interfaces.ILogManager>().LogException(ex);
            }
            // OrderBy with the default string comparer sorts the combined names, e.g. MSSQLSERVER
            // before SQLEXPRESS.
            return instancesNames.OrderBy(c => c).ToList();
        }

        /// <summary>
        /// Selects the named instance, looking first with the provider that matches
        /// is64BitsComputer. Only when that setting is 32-bit does it retry with the 64-bit
        /// provider. If no lookup finds the name, the previous selection is kept; errors are
        /// logged, not thrown.
        /// </summary>
        public static void GetInstance(string instanceName)
        {
            try
            {
                objectSQLMachine = new ManagedComputer();
                if (is64BitsComputer)
                {
                    objectSQLMachine.ConnectionSettings.ProviderArchitecture = ProviderArchitecture.Use64bit;
                }
                else
                {
                    objectSQLMachine.ConnectionSettings.ProviderArchitecture = ProviderArchitecture.Use32bit;
                }
                var found = objectSQLMachine.ServerInstances[instanceName];
                // A null lookup counts as not found, and a machine marked 64-bit gets no 32-bit
                // retry.
                if (found == null && !is64BitsComputer)
                {
                    objectSQLMachine = new ManagedComputer();
                    objectSQLMachine.ConnectionSettings.ProviderArchitecture = ProviderArchitecture.Use64bit;
                    found = objectSQLMachine.ServerInstances[instanceName];
                }
                if (found != null)
                {
                    instance = found;
                }
            }
            catch (Exception ex)
            {
                ServiceLocator.Current.GetService<Managers.Logs.Interfaces.ILogManager>().LogError("Erro ao carregar Instancia: " + instanceName + ".");
                ServiceLocator.Current.GetService<Managers.Logs.Interfaces.ILogManager>().LogException(ex);
            }
        }

        /// <summary>
        /// Only creates the 64-bit WMI machine object, which clears InitRequired. It selects no
        /// instance, so the protocol and service methods still need GetInstance or
        /// GetInstancesNames.
        /// </summary>
        public static void Init(string version)
        {
            try
            {
                objectSQLMachine = new ManagedComputer
                {
                    ConnectionSettings = { ProviderArchitecture = ProviderArchitecture.Use64bit }
                };

            }
            catch (Exception ex)
            {
                ServiceLocator.Current.GetService<Managers.Logs.Interfaces.ILogManager>().LogError("Erro ao carregar Instancias do SQLServer.");
                ServiceLocator.Current.GetService<Managers.Logs.Interfaces.ILogManager>().LogException(ex);
            }
        }
    }
}
