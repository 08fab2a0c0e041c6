using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using ElvoTor.Actions;
using ElvoTor.Actions.Interfaces;
using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Managers.Locations.Interfaces;
using ElvoTor.Managers.Messages.Interfaces;
using ElvoTor.RemoteController.DataModel;
using ElvoTor.RestUtils;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.Jobs;
using ElvoTor.Utils.LazyFinders;
using Xunit;

namespace ElvoTor.Tests.RemoteController
{
    [Collection("ServiceLocator")] // the registry, RestCaller.URLBase and the finders' services are shared
    public class ExecutedJobsTests
    {
        private const string ClientCertificate = "MIIBhzCCATGgAwIBAgIUNvLFAOY6ur7+vGXeWF7XEBfp+mUwDQYJKoZIhvcNAQELBQAwFzEVMBMGA1UEAwwMRWx2b1RvciB0ZXN0MCAXDTI2MTIxNDA0Mzg0MloYDzIxMjYxMTIwMDQzODQyWjAXMRUwEwYDVQQDDAxFbHZvVG9yIHRlc3QwXDANBgkqhkiG9w0BAQEFAANLADBIAkEA5WzHy69Poq4Mhoq9+EMm7tvLFaK+nH8szWXP0WjlrhFOwYEPkYjxf/FFbphPEvhNU10wfKbA4I90xCa0kAxPIwIDAQABo1MwUTAdBgNVHQ4EFgQU3ek3QFQYRYsFyZXE/IV5361lkw4wHwYDVR0jBBgwFoAU3ek3QFQYRYsFyZXE/IV5361lkw4wDwYDVR0TAQH/BAUwAwEB/zANBgkqhkiG9w0BAQsFAANBAGyu+t+/VzKEmlQXn9MUBiv6S6uzoDd/SuCTXSDkc4yLY1M8By9cXZPxhNRHZiILgwH/HDBkx8/TCxWFaG80rj4=";

        // The finders keep the first service they get; they are made to ask the registry again.
        private static void ForgetFinderServices()
        {
            typeof(DynamicKeyJobLazyFinder).GetField("_dynamicKeyJobsService", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            typeof(ElectronicKeyLazyFinder).GetField("_electronicKeysService", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            typeof(RestCaller).GetField("locationManager", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        [Fact]
        public async Task ExecutedJobsAreDeletedNotifiedAndClearedOnTheController()
        {
            // A controller on loopback that has executed job 40, which carried jobs 40 and 41.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var controller = new HttpListener();
            controller.Prefixes.Add($"http://127.0.0.1:{port}/");
            controller.Start();
            var requests = new List<string>();
            Task.Run(() =>
            {
                while (true)
                {
                    HttpListenerContext context;
                    try { context = controller.GetContext(); } catch (HttpListenerException) { return; } catch (ObjectDisposedException) { return; }
                    requests.Add(context.Request.HttpMethod + " " + context.Request.Url.PathAndQuery);
                    byte[] body = Encoding.UTF8.GetBytes(context.Request.HttpMethod != "GET" ? "true" :
                        "{\"TransactionID\":\"T-9\",\"Jobs\":[{\"IDJob\":40,\"Status\":2,\"LinkedJobs\":\"40,41\",\"ExecutedDateTime\":\"2026-12-01T10:00:00\"}]}");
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
                var jobs = new[] { 40, 41 }.ToDictionary(id => id, id => new Job { ID = id, IDSystem = 2, IDElement = 15, ElementType = JobElement.DynamicKey,
                    Type = id == 40 ? JobType.Validity : JobType.Authorizations, Status = JobStatus.SentToController });
                var jobsService = services.Fake<IDynamicKeyJobsService>();
                jobsService.On["GetDynamicKeyJobByID"] = args => jobs[(int)args[1]];
                var notifications = services.Fake<IControllerTaskReceivedNotificationsService>();
                ForgetFinderServices();
                RestCaller.URLBase = $"http://127.0.0.1:{port}";
                ProgramContext.Current.System.CurrentSystem = new SystemData { ID = 2, SystemNumber = "S-2" };
                try
                {
                    var executed = await new ControllerActions().ReceiveJobsFromController(true);

                    Assert.Equal(40, executed.Single().IDJob);
                    Assert.Equal(new[] { 40, 41 }, jobsService.Calls.Where(c => c.MethodName == "DeleteJob").Select(c => ((Job)c.Args[0]).ID));
                    var created = notifications.Calls.Select(c => (ControllerTaskReceivedNotification)c.Args[0]).ToList();
                    Assert.Equal(new[] { 40, 41 }, created.Select(n => n.ID));
                    Assert.All(created, n => Assert.Equal(new object[] { 15, 2, ControllerJobStatus.Executed, new DateTime(2026, 12, 1, 10, 0, 0) }, new object[] { n.IDKey, n.IDSystem, n.Result, n.DateOfExecution }));
                    Assert.Equal(new[] { "GET /ControllersInformation/ControllerUpdatedJobsData", "DELETE /ControllersInformation/ControllerUpdatedJobsData?TransactionID=T-9" }, requests);
                }
                finally
                {
                    controller.Close();
                    RestCaller.URLBase = urlBase;
                    ProgramContext.Current.System.CurrentSystem = system;
                    ForgetFinderServices();
                    Directory.Delete(folder, true);
                }
            }
        }
    }
}
