using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Transactions;
using ElvoTor.Actions;
using ElvoTor.Actions.Interfaces;
using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils.Encryption;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.AuditTrailList;
using ElvoTor.DataModel.SubModel.AuditTrails;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Managers.Locations.Interfaces;
using ElvoTor.Managers.Messages.Interfaces;
using ElvoTor.RemoteController.DataModel;
using ElvoTor.RestUtils;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.Jobs;
using ElvoTor.Utils.LazyFinders;
using ElvoTor.Utils.Security;
using Xunit;

namespace ElvoTor.Tests.RemoteController
{
    [Collection("ServiceLocator")] // the registry, RestCaller.URLBase and the finders' services are shared
    public class ExecutedJobsTests
    {
        private const string ClientCertificate = "MIIBhzCCATGgAwIBAgIUNvLFAOY6ur7+vGXeWF7XEBfp+mUwDQYJKoZIhvcNAQELBQAwFzEVMBMGA1UEAwwMRWx2b1RvciB0ZXN0MCAXDTI2MTIxNDA0Mzg0MloYDzIxMjYxMTIwMDQzODQyWjAXMRUwEwYDVQQDDAxFbHZvVG9yIHRlc3QwXDANBgkqhkiG9w0BAQEFAANLADBIAkEA5WzHy69Poq4Mhoq9+EMm7tvLFaK+nH8szWXP0WjlrhFOwYEPkYjxf/FFbphPEvhNU10wfKbA4I90xCa0kAxPIwIDAQABo1MwUTAdBgNVHQ4EFgQU3ek3QFQYRYsFyZXE/IV5361lkw4wHwYDVR0jBBgwFoAU3ek3QFQYRYsFyZXE/IV5361lkw4wDwYDVR0TAQH/BAUwAwEB/zANBgkqhkiG9w0BAQsFAANBAGyu+t+/VzKEmlQXn9MUBiv6S6uzoDd/SuCTXSDkc4yLY1M8By9cXZPxhNRHZiILgwH/HDBkx8/TCxWFaG80rj4=";

        // The finders keep the first service they get; they are made to ask the registry again.
        internal static void ForgetFinderServices()
        {
            typeof(DynamicKeyJobLazyFinder).GetField("_dynamicKeyJobsService", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            typeof(ElectronicKeyLazyFinder).GetField("_electronicKeysService", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            typeof(RestCaller).GetField("locationManager", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        // A key's answer frame as the controller returns it: header, data and checksum, in hex.
        private static string Frame(byte[] data)
        {
            byte[] frame = new byte[] { 132, 0, 0, 0, (byte)data.Length }.Concat(data).Concat(new byte[1]).ToArray();
            frame[frame.Length - 1] = (byte)(256 - frame.Sum(b => b) % 256);
            return BitConverter.ToString(frame).Replace("-", "");
        }

        [Fact]
        public async Task ExecutedJobsAreDeletedNotifiedTheirAuditTrailStoredAndClearedOnTheController()
        {
            // A controller on loopback that has executed job 40, which carried jobs 40 and 41, and
            // job 42, which read the key's audit trail: a short session answer, then one cylinder
            // event under job 42's key (AES: pad count, event, MAC, padding).
            byte[] jobKey = Enumerable.Range(1, 16).Select(b => (byte)b).ToArray();
            var at = new DateTime(2026, 11, 30, 9, 15, 0);
            ushort date = new CLIQDateTime().GetCLIQDate(at), time = new CLIQDateTime().GetCLIQTime(at);
            byte[] auditTrailEvent = { 97, 2, 1, 2, 3, (byte)date, (byte)(date >> 8), (byte)time, (byte)(time >> 8), 0, 0x12, 1 };
            byte[] mac = new CLIQAPIMACUtils().CalculateMACAES(new byte[] { 132, 0, 0, 0, 12 }.Concat(auditTrailEvent).ToArray(), new ProtectedBytes(jobKey));
            byte[] tail = new CLIQAPIEncrypter(CLIQAPIEncryptionMethod.AES, CLIQAPIEncryptionMode.CBC, jobKey).Encrypt(new byte[] { 0, 0, 0, 0, 0, 0, 0, 4 }.Concat(auditTrailEvent).Concat(mac).Concat(new byte[4]).ToArray());
            string resultData = Frame(new byte[] { 5, 6 }) + "|" + Frame(tail) + "|";
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var controller = new HttpListener();
            controller.Prefixes.Add($"http://127.0.0.1:{port}/");
            controller.Start();
            var requests = new List<string>();
            Task listening = Task.Run(() =>
            {
                while (true)
                {
                    HttpListenerContext context;
                    try { context = controller.GetContext(); } catch (HttpListenerException) { return; } catch (ObjectDisposedException) { return; }
                    requests.Add(context.Request.HttpMethod + " " + context.Request.Url.PathAndQuery);
                    byte[] body = Encoding.UTF8.GetBytes(context.Request.HttpMethod != "GET" ? "true" :
                        "{\"TransactionID\":\"T-9\",\"Jobs\":[{\"IDJob\":40,\"Status\":2,\"LinkedJobs\":\"40,41\",\"ExecutedDateTime\":\"2026-12-01T10:00:00\"}," +
                        "{\"IDJob\":42,\"Status\":2,\"LinkedJobs\":\"42\",\"ExecutedDateTime\":\"2026-12-01T10:00:00\",\"ResultData\":\"" + resultData + "\"}]}");
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
            });

            // The client certificate (self-signed, "CN=ElvoTor test") the caller loads from the certificates folder.
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            File.WriteAllBytes(Path.Combine(folder, "client.cer"), Convert.FromBase64String(ClientCertificate));

            string urlBase = RestCaller.URLBase;
            SystemData system = ProgramContext.Current.System.CurrentSystem;
            using (var services = new Registered())
            {
                services.Fake<ILocationManager>().On["GetRemoteCertificatesLocation"] = args => folder;
                services.Fake<IControllersTransceiver>().Answer = call => new Controller { IDSystem = 2 };
                services.Add((IControllersService)Activator.CreateInstance(typeof(ControllerActions).Assembly.GetType("ElvoTor.Services.ControllersService"), true));
                services.Fake<IConfigurationService>().Answer = call => new AACode();
                services.Fake<IProgressViewActions>();
                services.Fake<IMessageManager>();
                services.Fake<ILanguageManager>();
                var key = new ElectronicKey { IDSystem = 2, ID = 15 };
                services.Fake<IElectronicKeysService>().On["GetElectronicKeyByID"] = args => key;
                var jobs = new[] { 40, 41, 42 }.ToDictionary(id => id, id => new Job { ID = id, IDSystem = 2, IDElement = 15, ElementType = JobElement.DynamicKey,
                    Type = id == 40 ? JobType.Validity : id == 41 ? JobType.Authorizations : JobType.AuditTrail, Status = JobStatus.SentToController });
                jobs[42].JobKey = jobKey;
                jobs[42].ExtraData = new JobExtraDataAuditTrailFilter().Serialize();
                var jobsService = services.Fake<IDynamicKeyJobsService>();
                jobsService.On["GetDynamicKeyJobByID"] = args => jobs[(int)args[1]];
                var notifications = services.Fake<IControllerTaskReceivedNotificationsService>();
                services.Fake<ICLIQAPISettings>().On["get_EncryptionMethod"] = args => CLIQAPIEncryptionMethod.AES;
                services.Fake<IDatabaseManager>().On["GenerateAsyncTransactionScope"] = args => new TransactionScope();
                services.Fake<IAuditTrailKeysTransceiver>().On["GetLatestAuditTrailDatetimeByKey"] = args => new JobExtraDataAuditTrailFilter();
                services.Fake<ICylindersService>().On["GetCylinderByCLIQIdentity"] = args => (int)args[1] == 0x0102 && (int)args[2] == 0x0302 ? new Cylinder { ID = 7 } : null;
                var auditTrails = services.Fake<IAuditTrailKeysService>();
                ForgetFinderServices();
                RestCaller.URLBase = $"http://127.0.0.1:{port}";
                ProgramContext.Current.System.CurrentSystem = new SystemData { ID = 2, SystemNumber = "S-2" };
                try
                {
                    var executed = await new ControllerActions().ReceiveJobsFromController(true);

                    Assert.Equal(new[] { 40, 42 }, executed.Select(j => j.IDJob));
                    Assert.Equal(new[] { 40, 41, 42 }, jobsService.Calls.Where(c => c.MethodName == "DeleteJob").Select(c => ((Job)c.Args[0]).ID));
                    var created = notifications.Calls.Select(c => (ControllerTaskReceivedNotification)c.Args[0]).ToList();
                    Assert.Equal(new[] { 40, 41, 42 }, created.Select(n => n.ID));
                    Assert.All(created, n => Assert.Equal(new object[] { 15, 2, ControllerJobStatus.Executed, new DateTime(2026, 12, 1, 10, 0, 0) }, new object[] { n.IDKey, n.IDSystem, n.Result, n.DateOfExecution }));
                    var stored = (KeyAuditTrailItem)auditTrails.Calls.Single(c => c.MethodName == "CreateAuditTrailItem").Args[0];
                    Assert.Equal(new object[] { 2, 15, 7, at, 0x12, 1 }, new object[] { stored.IDSystem, stored.IDElectronicKey, stored.IDCylinder, stored.DateTime, (int)stored.Command, (int)stored.CommandResult });
                    Assert.Equal(new[] { "GET /ControllersInformation/ControllerUpdatedJobsData", "DELETE /ControllersInformation/ControllerUpdatedJobsData?TransactionID=T-9" }, requests);
                }
                finally
                {
                    controller.Close();
                    await listening;
                    RestCaller.URLBase = urlBase;
                    ProgramContext.Current.System.CurrentSystem = system;
                    ForgetFinderServices();
                    Directory.Delete(folder, true);
                }
            }
        }
    }
}
