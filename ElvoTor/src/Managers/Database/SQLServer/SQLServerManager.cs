/*
 * Keeps one selected SQL Server instance in static state and manages it through the SMO WMI
 * provider. It reads and changes whether the shared memory ("sm") and TCP protocols are enabled,
 * reads and changes the IPAll TCP port, controls the MSSQL$<instance> and SQLBrowser Windows
 * services, and tests connection strings. GetInstancesNames or GetInstance must run first to fill
 * _serverInstance, which the protocol and service methods read. GetInstance picks its provider
 * architecture from _is64bits, and only GetInstancesNames(64) sets that flag. Most failures are
 * logged through the ILogManager from ServiceLocator and come back as false, -1 or an empty string
 * instead of an exception.
 */
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using Microsoft.SqlServer.Management.Smo.Wmi;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Management;
using System.ServiceProcess;

namespace ElvoTor.Managers.Database.SQLServer
{
	/// <summary>
	/// All state is static, so every caller in the process shares the same selected instance and
	/// computer; selecting another instance changes what every later call acts on.
	/// </summary>
	public static class SQLServerManager
	{
		/// <summary>
		/// Representa a instância do SQL Server
		/// </summary>
		private static ServerInstance _serverInstance;
		/// <summary>
		/// Representa a instância do SQL Server Computer
		/// </summary>
		private static ManagedComputer _computer;
		/// <summary>
		/// Representa se a instância é 64bits ou não
		/// </summary>
		private static bool _is64bits;

		/// <summary>
		/// Indica se o SQLServerManager precisa ser inicializado
		/// </summary>
		public static bool InitRequired { get { return _computer == null; } }

		/// <summary>
		/// Returns false in three cases: no instance is loaded (the null-conditional chain), the
		/// protocol is disabled, or the lookup threw and was logged. The caller cannot tell these
		/// apart.
		/// </summary>
		public static bool GetSharedIsEnabled()
		{
			var result = false;
			try
			{
				result = _serverInstance?.ServerProtocols[@"sm"].IsEnabled ?? false;
			}
			catch (Exception e)
			{
				ServiceLocator.Current.GetService<ILogManager>()
							.LogTechnical(nameof(SQLServerManager) + "." + nameof(GetSharedIsEnabled) + " - Exception");
				
				ServiceLocator.Current.GetService<ILogManager>()
						.LogException(e);
			}

			return result;
		}

		/// <summary>
		/// The getter reads with a null-conditional, but this method does not, so with no instance
		/// loaded it throws a NullReferenceException that is logged and returns false. On success
		/// the result comes from a fresh read, so it shows what the provider now reports, not the
		/// requested value.
		/// </summary>
		public static bool SetSharedIsEnabled(bool Value)
		{
			var result = false;

			try
			{
				var protocolProperty = _serverInstance.ServerProtocols[@"sm"];
				protocolProperty.IsEnabled = Value;
				// IsEnabled only changes the in-memory object, and Alter writes it to the server
				// configuration.
				protocolProperty.Alter();

				//obtem o valor configurado atualmente
				result = GetSharedIsEnabled();
			}
			catch (Exception e)
			{
				ServiceLocator.Current.GetService<ILogManager>()
							.LogTechnical(nameof(SQLServerManager) + "." + nameof(SetSharedIsEnabled) + " - Exception");

				ServiceLocator.Current.GetService<ILogManager>()
						.LogException(e);
			}

			return result;
		}

		/// <summary>
		/// Same rules as GetSharedIsEnabled, applied to the "tcp" protocol.
		/// </summary>
		public static bool GetTCPIsEnabled()
		{
			var result = false;

			try
			{
				result = _serverInstance?.ServerProtocols[@"tcp"].IsEnabled ?? false;
			}
			catch (Exception e)
			{
				ServiceLocator.Current.GetService<ILogManager>()
							.LogTechnical(nameof(SQLServerManager) + "." + nameof(GetTCPIsEnabled) + " - Exception");

				ServiceLocator.Current.GetService<ILogManager>()
						.LogException(e);
			}

			return result;
		}

		/// <summary>
		/// Mirrors SetSharedIsEnabled for "tcp": it persists with Alter and returns a re-read
		/// value, and false can also mean a failure that was logged.
		/// </summary>
		public static bool SetTCPIsEnabled(bool Value)
		{
			var result = false;

			try
			{
				var protocolProperty = _serverInstance.ServerProtocols[@"tcp"];
				protocolProperty.IsEnabled = Value;
				protocolProperty.Alter();

				//obtem o valor configurado atualmente
				result = GetTCPIsEnabled();
			}
			catch (Exception e)
			{
				ServiceLocator.Current.GetService<ILogManager>()
							.LogTechnical(nameof(SQLServerManager) + "." + nameof(SetTCPIsEnabled) + " - Exception");

				ServiceLocator.Current.GetService<ILogManager>()
						.LogException(e);
			}

			return result;
		}

		/// <summary>
		/// Recupera a porta TCP/IP em uso
		/// </summary>
		/// <returns>retorna a porta</returns>
		public static int GetTCPPort()
		{
			// -1 means the protocol or its address list could not be read, or an exception
			// occurred. 0 means IPAll was found but TcpPort is not a number, such as an empty
			// value. Any other result is the parsed port.
			var result = -1;

			try
			{
				var ipAddressCollection = _serverInstance?.ServerProtocols[@"tcp"]?.IPAddresses;

				if (ipAddressCollection != null)
				{
					for (var i = 0; i < ipAddressCollection.Count; i++)
					{
						var serverIPAddress = ipAddressCollection[i];
						// Only the IPAll entry is read, and per-address entries are ignored. For
						// example, IPAll with TcpPort "1433" returns 1433, and with TcpPort ""
						// returns 0.
						if (string.Equals(serverIPAddress.Name, "IPAll"))
						{
							// Clears dynamic ports on the in-memory IPAll object. Nothing here
							// calls Alter, so this method alone does not persist the change.
							serverIPAddress.IPAddressProperties["TcpDynamicPorts"].Value = "";
							var tempValue = serverIPAddress.IPAddressProperties["TcpPort"].Value as string;
							result = 0;
							if (int.TryParse(tempValue, out int _port))
							{
								result = _port;
							}
							break;
						}
					}
				}
			}
			catch (Exception e)
			{
				ServiceLocator.Current.GetService<ILogManager>()
						.LogTechnical(nameof(SQLServerManager) + "." + nameof(GetTCPPort) + " - Exception");

				ServiceLocator.Current.GetService<ILogManager>()
						.LogException(e);
			}

			return result;
		}

		/// <summary>
		/// Finds IPAll, clears dynamic ports, writes the new TcpPort and commits with Alter on the
		/// tcp protocol. The return value is read back through GetTCPPort, so it reflects what the
		/// provider reports afterwards.
		/// </summary>
		public static int SetTCPPort(int port)
		{
			try
			{
				var tcpProtocol = _serverInstance?.ServerProtocols[@"tcp"];
				var ipAddressCollection = tcpProtocol?.IPAddresses;

				if (ipAddressCollection != null)
				{
					for (var i = 0; i < ipAddressCollection.Count; i++)
					{
						var serverIPAddress = ipAddressCollection[i];
						if (string.Equals(serverIPAddress.Name, "IPAll"))
						{
							serverIPAddress.IPAddressProperties["TcpDynamicPorts"].Value = "";
							// Reads the current port before it is overwritten, and only for the
							// console message below.
							var oldPort = GetTCPPort();
							serverIPAddress.IPAddressProperties["TcpPort"].Value = port.ToString();
							Console.WriteLine("Old Port:" + oldPort.ToString() + "\r\nNew Port:" + port.ToString());
							// Alter is called on the protocol, not on the address entry, so every
							// property change made above is committed together.
							tcpProtocol.Alter();
							break;
						}
					}
				}
				// If no IPAll entry exists, nothing is changed and the existing port, or -1, is
				// returned.
				return GetTCPPort();
			}
			catch
			{
				try
				{
					// After a failure the current port is reported, so the caller can compare it
					// with the requested one. -1 is the fallback when even that read fails.
					return GetTCPPort();
				}
				catch
				{
					return -1;
				}
			}
		}

		/// <summary>
		/// Both results are discarded, and the start runs even if the stop failed. StartInstance
		/// also stops a running service by itself before it starts it.
		/// </summary>
		public static void RestartInstance()
		{
			var stopResult = StopInstance();

			var startResult = StartInstance();
		}

		/// <summary>
		/// Habilita o serviço informado (modo de início manual) caso esteja desabilitado
		/// </summary>
		public static void EnableService(string serviceName)
		{
			try
			{
				var s = new ServiceController(serviceName);
				// Only a Disabled service is changed. ServiceController has no start-mode setter,
				// so the change goes through the WMI Win32_Service ChangeStartMode method, and the
				// WMI return code is not checked.
				if (s.StartType == System.ServiceProcess.ServiceStartMode.Disabled)
				{
					var m = new ManagementObject($"Win32_Service.Name='{serviceName}'");

					object result = m.InvokeMethod("ChangeStartMode", new object[] { "Manual" });
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}
		/// <summary>
		/// Inicia o serviço do SQL Server Browser
		/// </summary>
		public static bool StartSQLBrowser()
		{
			try
			{
				// Steps in order: if the service is stopped, lift a Disabled start mode; resume it
				// if it is paused; then start it unless it is already running or starting. Each
				// wait allows 10 seconds. A timeout or any other exception makes the method return
				// false.
				var SQLBrowser = new ServiceController("SQLBrowser");
				if (SQLBrowser.Status == ServiceControllerStatus.Stopped)
				{
					EnableService("SQLBrowser");
				}

				if (SQLBrowser.CanPauseAndContinue)
				{
					if (SQLBrowser.Status == ServiceControllerStatus.Paused || SQLBrowser.Status == ServiceControllerStatus.PausePending)
					{
						SQLBrowser.Continue();
						SQLBrowser.WaitForStatus(ServiceControllerStatus.Running, new TimeSpan(0, 0, 10));
					}
				}

				if (SQLBrowser.Status != ServiceControllerStatus.Running)
				{
					if (SQLBrowser.Status != ServiceControllerStatus.StartPending)
					{
						SQLBrowser.Start();
						SQLBrowser.WaitForStatus(ServiceControllerStatus.Running, new TimeSpan(0, 0, 10));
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
		/// Inicia o serviço do SQL Server
		/// </summary>
		public static bool StartInstance()
		{
			try
			{
				// The service name comes from the instance name. For example, instance CLIQ gives
				// the service MSSQL$CLIQ. With no instance loaded this throws, which lands in the
				// catch and returns false.
				var SQLServerStart = new ServiceController(@"MSSQL$" + _serverInstance.Name);
				
				// Any running, starting, resuming or paused state is stopped first, so this method
				// also restarts a service that is already running. A stop that takes longer than
				// 10 seconds throws before Start is reached.
				if (SQLServerStart.Status == ServiceControllerStatus.Running ||
					SQLServerStart.Status == ServiceControllerStatus.StartPending ||
					SQLServerStart.Status == ServiceControllerStatus.ContinuePending ||
					SQLServerStart.Status == ServiceControllerStatus.Paused ||
					SQLServerStart.Status == ServiceControllerStatus.PausePending)
				{
					SQLServerStart.Stop();
					SQLServerStart.WaitForStatus(ServiceControllerStatus.Stopped, new TimeSpan(0, 0, 10));					
				}

				SQLServerStart.Start();
				SQLServerStart.WaitForStatus(ServiceControllerStatus.Running, new TimeSpan(0, 0, 10));

				return true;
			}
			catch (Exception e)
			{
				if(_serverInstance != null)
					ServiceLocator.Current.GetService<ILogManager>().LogError("Não foi possivel inicializar o serviço @" + _serverInstance.Name + " do SQL Server.");
				else
					ServiceLocator.Current.GetService<ILogManager>().LogError("Não foi possivel inicializar o serviço do SQL Server.");

				ServiceLocator.Current.GetService<ILogManager>()
						.LogException(e);

				return false; //error
			}
		} 
		/// <summary>
		/// Encerra o serviço do SQL Server
		/// </summary>
		public static bool StopInstance()
		{
			// Stopped and StopPending states are left alone and still return true.
			ServiceLocator.Current.GetService<ILogManager>()
						.LogTechnical(nameof(SQLServerManager) + "." + nameof(StopInstance) + " - Start");

			try
			{
				var SQLServerStart = new ServiceController(@"MSSQL$" + _serverInstance.Name);
				if (SQLServerStart.Status == ServiceControllerStatus.Running ||
					SQLServerStart.Status == ServiceControllerStatus.StartPending ||
					SQLServerStart.Status == ServiceControllerStatus.ContinuePending ||
					SQLServerStart.Status == ServiceControllerStatus.Paused ||
					SQLServerStart.Status == ServiceControllerStatus.PausePending)
				{
					SQLServerStart.Stop();
					SQLServerStart.WaitForStatus(ServiceControllerStatus.Stopped, new TimeSpan(0, 0, 10));
				}

				return true;
			}
			catch (Exception e)
			{
				if (_serverInstance != null)
					ServiceLocator.Current.GetService<ILogManager>().LogError("Não foi possivel encerrar o serviço @" + _serverInstance.Name + " do SQL Server.");
				else
					ServiceLocator.Current.GetService<ILogManager>().LogError("Não foi possivel inicializar o serviço do SQL Server.");

				ServiceLocator.Current.GetService<ILogManager>()
						.LogException(e);

				return false; //error
			}
		}
		/// <summary>
		/// Retorna as instancias disponiveis nesta máquina
		/// </summary>
		/// <param name="bits">32bits or 64bits</param>
		/// <returns>lista com as instancias</returns>
		public static List<string> GetInstancesNames(int bits)
		{
			// Only 64 and 32 are handled. Any other value returns an empty list and leaves
			// _computer unchanged. Each valid call replaces _computer and selects the CLIQ
			// instance, compared without regard to case, if one exists.
			ServiceLocator.Current.GetService<ILogManager>()
						.LogTechnical(nameof(SQLServerManager) + "." + nameof(GetInstancesNames) + " - Start");

			var listOfInstances = new List<string>();

			try
			{
				if (bits == 64)
				{
					ServiceLocator.Current.GetService<ILogManager>()
							.LogTechnical("ManagedComputer...");

					_computer = new ManagedComputer();
					_computer.ConnectionSettings.ProviderArchitecture = ProviderArchitecture.Use64bit;

					foreach (var item in _computer.ServerInstances)
					{
						ServerInstance instance = item as ServerInstance;
						listOfInstances.Add(instance.Name);

						if (instance.Name.ToUpper() == "CLIQ")
						{
							_serverInstance = _computer.ServerInstances[@"CLIQ"];
							ServiceLocator.Current.GetService<ILogManager>()
												.LogTechnical("ServerInstance - ok");
							// Only this branch sets _is64bits, and nothing shown resets it to
							// false. A later 32-bit listing therefore does not change the
							// architecture that GetInstance uses.
							_is64bits = true;
						}
					}
				}

				if (bits == 32)
				{
					ServiceLocator.Current.GetService<ILogManager>()
							.LogTechnical("ManagedComputer...");

					_computer = new ManagedComputer();
					_computer.ConnectionSettings.ProviderArchitecture = ProviderArchitecture.Use32bit;

					foreach (var item in _computer.ServerInstances)
					{
						ServerInstance instance = item as ServerInstance;
						listOfInstances.Add(instance.Name);

						if (instance.Name.ToUpper() == "CLIQ")
						{
							_serverInstance = _computer.ServerInstances[@"CLIQ"];
							ServiceLocator.Current.GetService<ILogManager>()
												.LogTechnical("ServerInstance - ok");
						}

					}
				}
			}
			catch (Exception e)
			{
				ServiceLocator.Current.GetService<ILogManager>()
						.LogError("Falha ao recuperar as instancias do SQL Server");

				ServiceLocator.Current.GetService<ILogManager>()
						.LogException(e);
			}

			// If enumeration fails partway, the names collected up to that point are still
			// returned, sorted with the default string ordering.
			return listOfInstances.OrderBy(x => x).ToList();
		}
		/// <summary>
		/// Carrega a instancia especifica informada
		/// </summary>
		/// <param name="instanceName"></param>
		public static void GetInstance(string instanceName)
		{
			// _computer is replaced before the lookup, while _serverInstance is assigned last. If
			// the lookup throws, the previous instance stays selected even though the computer
			// object is now new.
			try
			{
				_computer = new ManagedComputer();

				if (_is64bits == true)
				{
					_computer.ConnectionSettings.ProviderArchitecture = ProviderArchitecture.Use64bit;
				}
				else
				{
					_computer.ConnectionSettings.ProviderArchitecture = ProviderArchitecture.Use32bit;
				}

				_serverInstance = _computer.ServerInstances[instanceName];
			}
			catch (Exception e)
			{
				ServiceLocator.Current.GetService<ILogManager>()
						.LogError("Não foi possivel localizar a instância @" + instanceName + " do SQL Server.");

				ServiceLocator.Current.GetService<ILogManager>()
						.LogException(e);
			}
		}
		/// <summary>
		/// Inicializa o SQLServerManager
		/// </summary>
		/// <param name="version"></param>
		public static void Init(string version)
		{
			// Only creates a 64-bit ManagedComputer, which makes InitRequired false. No instance
			// is selected, and the version argument is not read.
			try
			{
				_computer = new ManagedComputer();
				_computer.ConnectionSettings.ProviderArchitecture = ProviderArchitecture.Use64bit;
			}
			catch (Exception e)
			{
				ServiceLocator.Current.GetService<ILogManager>()
						.LogError("Não foi possivel inicializar o SQLServerManager");

				ServiceLocator.Current.GetService<ILogManager>()
						.LogException(e);
			}
		}

		/// <summary>
		/// Returns an empty string when no instance is loaded or the service query fails. Otherwise
		/// it returns the status name, for example "Running".
		/// </summary>
		public static string GetStatus()
		{
			string result = "";
			if (_serverInstance != null)
			{
				try
				{
					var SQLServerStart = new ServiceController(@"MSSQL$" + _serverInstance.Name);
					result = SQLServerStart.Status.ToString();
				}
				catch 
				{
					
				}
			}
			return result;
		}

		/// <summary>
		/// The connection string is printed in masked form before Open. A malformed string makes
		/// MaskPassword throw, so only "Failed." is printed and the method returns false.
		/// </summary>
		public static bool TestConnection(string con)
		{
			try
			{
				var connection = new SqlConnection(con);

				Console.WriteLine();
				Console.WriteLine(MaskPassword(con));
				Console.Write("Iniciando Test Connection...");
				connection.Open();
				Console.WriteLine("Success.");
				Console.WriteLine();

				return true;
			}
			catch
			{
				Console.WriteLine("Failed.");
				Console.WriteLine();
				return false;
			}
		}

		private static string MaskPassword(string con)
		{
			if (string.IsNullOrEmpty(con))
				return con;

			// Rebuilding the string through SqlConnectionStringBuilder can change key spelling and
			// order. The password is replaced with asterisks only when one is present.
			var builder = new SqlConnectionStringBuilder(con);
			if (!string.IsNullOrEmpty(builder.Password))
				builder.Password = "*****";

			return builder.ConnectionString;
		}
	}
}
