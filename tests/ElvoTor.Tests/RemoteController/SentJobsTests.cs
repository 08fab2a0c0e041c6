using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading.Tasks;
using ElvoTor.Actions;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Managers.Messages.Interfaces;
using ElvoTor.RestUtils;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Jobs;
using Xunit;

namespace ElvoTor.Tests.RemoteController
{
    [Collection("ServiceLocator")] // the registry and the finders' services are shared
    public class SentJobsTests
    {
        [Fact]
        public async Task TwoJobsOfAKeyWithNoRemoteCommandGoToTheControllerOnceUnderItsLastJob()
        {
            // Both jobs of key 15 are in the batch; neither carries a command for the controller's
            // programming device, so no session is opened for the key.
            var jobs = new[] { 40, 41 }.Select(id => new Job { ID = id, IDSystem = 2, IDElement = 15, ElementType = JobElement.DynamicKey,
                Type = JobType.Authorizations, Reason = JobReason.AddElectronicKeyPermission, Status = JobStatus.Pending,
                CreationDateTime = new System.DateTime(2026, 12, 1, 10, id - 40, 0) }).ToList();

            using (var services = new Registered())
            {
                var (sent, jobsService) = await Send(services, jobs);

                var request = Assert.Single(sent);
                Assert.Equal(41, Assert.Single(request).ID);
                Assert.Null(request[0].JobKey);
                Assert.Equal("41", request[0].LinkedJobs);
                Assert.Equal(JobStatus.SentToController, jobs[1].Status);
                Assert.Single(jobsService.Calls, c => c.MethodName == "UpdateDynamicJob" && ((Job)c.Args[0]).ID == 41);
            }
        }

        [Fact]
        public async Task EachKeysJobSentInOneBatchLinksOnlyThatKeysJobs()
        {
            // Keys 15 and 16 each have two audit trail switches; the key's last one goes to the
            // controller and links the other.
            var jobs = new[] { 40, 41, 50, 51 }.Select(id => new Job { ID = id, IDSystem = 2, IDElement = id / 10 + 11, ElementType = JobElement.DynamicKey,
                Type = JobType.AuditTrail, Reason = JobReason.SwitchAuditTrail, Status = JobStatus.Pending,
                CreationDateTime = new System.DateTime(2026, 12, 1, 10, id % 10, 0) }).ToList();

            using (var services = new Registered())
            {
                var (sent, _) = await Send(services, jobs);

                Assert.Equal(new[] { "41,40", "51,50" }, Assert.Single(sent).Select(job => job.LinkedJobs));
                Assert.All(jobs, job => Assert.Equal(JobStatus.SentToController, job.Status));
            }
        }

        // Sends the batch as the program does on system 2, each key's pending jobs being the
        // batch's jobs for it; gives back the requests the controller accepted and the jobs service.
        private static async Task<(List<List<Job>>, Fake<IDynamicKeyJobsService>)> Send(Registered services, List<Job> jobs)
        {
            var sent = new List<List<Job>>();
            services.Fake<ILanguageManager>().Answer = call => "{0}/{1}";
            services.Fake<IMessageManager>();
            services.Fake<IProgressViewActions>();
            services.Fake<IConfigurationService>();
            services.Fake<IElectronicKeysService>().On["GetElectronicKeyByID"] = args => new ElectronicKey { IDSystem = 2, ID = (int)args[1] };
            var jobsService = services.Fake<IDynamicKeyJobsService>();
            jobsService.On["GetKeyJobsNotInControllerByKey"] = args =>
                new ObservableCollection<Job>(jobs.Where(job => job.IDElement == ((ElectronicKey)args[0]).ID));
            services.Fake<IControllersService>().On["SendJobsToController"] = args =>
            {
                sent.Add(((List<Job>)args[2]).ToList());
                return Task.FromResult(new RestResult<bool>(HttpStatusCode.OK, true));
            };
            SystemData system = ProgramContext.Current.System.CurrentSystem;
            ExecutedJobsTests.ForgetFinderServices();
            services.Undo(() => { ProgramContext.Current.System.CurrentSystem = system; ExecutedJobsTests.ForgetFinderServices(); });
            ProgramContext.Current.System.CurrentSystem = new SystemData { ID = 2, SystemNumber = "S-2" };
            var send = typeof(ControllerActions).GetMethod("InternalSendJobsToControllerAsync", BindingFlags.NonPublic | BindingFlags.Instance);
            Assert.True(await (Task<bool>)send.Invoke(new ControllerActions(), new object[] { new ObservableCollection<Job>(jobs), false }));
            return (sent, jobsService);
        }
    }
}
