using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using ElvoTor.RemoteController.DataModel;
using ElvoTor.RestUtils;
using Xunit;

namespace ElvoTor.Tests.Jobs.Remote
{
    [Collection("ServiceLocator")] // RestCaller.URLBase is shared by every caller
    public class ControllerAnswersTests
    {
        // The remote controller behind the HTTP client: records each request and answers as told.
        private class Controller : HttpMessageHandler
        {
            public readonly List<string> Requests = new List<string>();
            public Func<HttpRequestMessage, HttpResponseMessage> Answer;

            protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                Requests.Add(request.Method + " " + request.RequestUri + (request.Content == null ? "" : " " + await request.Content.ReadAsStringAsync()));
                return Answer(request);
            }
        }

        // A caller made without its constructor (which loads the client certificate from the
        // program folder) whose HTTP client talks to the fake controller; one call each, as the
        // program makes a new caller for every call.
        private static RestCaller CallerTo(Controller controller)
        {
            var caller = (RestCaller)FormatterServices.GetUninitializedObject(typeof(RestCaller));
            typeof(RestCaller).GetField("httpClient", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(caller, new HttpClient(controller));
            return caller;
        }

        private static HttpResponseMessage Reply(HttpStatusCode status, string body) =>
            new HttpResponseMessage(status) { Content = new StringContent(body) };

        [Fact]
        public void ControllerAnswersAreReadOnlyFromA200AndEveryOtherOutcomeComesBackWithoutData()
        {
            string urlBase = RestCaller.URLBase;
            RestCaller.URLBase = "https://127.0.0.1:8443/api/";
            try
            {
                var controller = new Controller { Answer = r => Reply(HttpStatusCode.OK, "{\"Alive\":true,\"WallPDsCount\":2,\"FirmwareVersion\":\"1.4\"}") };
                string route = RestCaller.AddAddittionalParameterToURI(RestCaller.AddParameterToURI(RestCaller.AddSubRouteToURI("ControllersInformation", "Status"), "now", "2024/3/5/7/8/9"), "login", 1);
                var status = CallerTo(controller).GetAsync<ControllerStatus>(route).Result;
                Assert.True(status.IsOK());
                Assert.True(status.Data.Alive);
                Assert.Equal(2, status.Data.WallPDsCount);
                Assert.Equal("1.4", status.Data.FirmwareVersion);
                Assert.Equal("GET https://127.0.0.1:8443/api/ControllersInformation/Status?now=2024/3/5/7/8/9&login=1", controller.Requests[0]);

                controller.Answer = r => Reply(HttpStatusCode.OK, "{\"ControllerCertificateThumbprint\":\"AB12\"}");
                var locked = CallerTo(controller).PostAsync<LockControllerRequest, LockControllerResult>("Controllers/Lock", new LockControllerRequest(7, "S-1")).Result;
                Assert.Equal("AB12", locked.Data.ControllerCertificateThumbprint);
                Assert.Equal("POST https://127.0.0.1:8443/api/Controllers/Lock {\"MagicKey\":7,\"SystemSID\":\"S-1\"}", controller.Requests[1]);

                controller.Answer = r => Reply(HttpStatusCode.NotFound, "17");
                var missing = CallerTo(controller).GetAsync<ControllerStatus>("x").Result;
                Assert.True(missing.IsNotFound());
                Assert.Null(missing.Data);

                controller.Answer = r => Reply(HttpStatusCode.Created, "{\"Alive\":true}");
                var created = CallerTo(controller).GetAsync<ControllerStatus>("x").Result;
                Assert.Equal(HttpStatusCode.Created, created.StatusCode);
                Assert.Null(created.Data);

                controller.Answer = r => throw new HttpRequestException("unreachable");
                Assert.True(CallerTo(controller).GetAsync<ControllerStatus>("x").Result.IsBadRequest());
                Assert.True(CallerTo(controller).PostAsync<LockControllerRequest, LockControllerResult>("x", new LockControllerRequest()).Result.IsBadRequest());
            }
            finally
            {
                RestCaller.URLBase = urlBase;
            }
        }
    }
}
