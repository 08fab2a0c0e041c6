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
            var key = new ElectronicKey { IDSystem = 2, ID = 15 };
            var jobs = new[] { 40, 41 }.Select(id => new Job { ID = id, IDSystem = 2, IDElement = 15, ElementType = JobElement.DynamicKey,
                Type = JobType.Authorizations, Reason = JobReason.AddElectronicKeyPermission, Status = JobStatus.Pending,
                CreationDateTime = new System.DateTime(2026, 12, 1, 10, id - 40, 0) }).ToList();
            var sent = new List<List<Job>>();

            SystemData system = ProgramContext.Current.System.CurrentSystem;
            using (var services = new Registered())
            {
                services.Fake<ILanguageManager>().Answer = call => "{0}/{1}";
                services.Fake<IMessageManager>();
                services.Fake<IProgressViewActions>();
                services.Fake<IConfigurationService>();
                services.Fake<IElectronicKeysService>().On["GetElectronicKeyByID"] = args => key;
                var jobsService = services.Fake<IDynamicKeyJobsService>();
                jobsService.On["GetKeyJobsNotInControllerByKey"] = args => new ObservableCollection<Job>(jobs);
                services.Fake<IControllersService>().On["SendJobsToController"] = args =>
                {
                    sent.Add(((List<Job>)args[2]).ToList());
                    return Task.FromResult(new RestResult<bool>(HttpStatusCode.OK, true));
                };
                ExecutedJobsTests.ForgetFinderServices();
                services.Undo(() => { ProgramContext.Current.System.CurrentSystem = system; ExecutedJobsTests.ForgetFinderServices(); });
                ProgramContext.Current.System.CurrentSystem = new SystemData { ID = 2, SystemNumber = "S-2" };
                var send = typeof(ControllerActions).GetMethod("InternalSendJobsToControllerAsync", BindingFlags.NonPublic | BindingFlags.Instance);
                Assert.True(await (Task<bool>)send.Invoke(new ControllerActions(), new object[] { new ObservableCollection<Job>(jobs), false }));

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
            var sent = new List<Job>();

            SystemData system = ProgramContext.Current.System.CurrentSystem;
            using (var services = new Registered())
            {
                services.Fake<ILanguageManager>().Answer = call => "{0}/{1}";
                services.Fake<IMessageManager>();
                services.Fake<IProgressViewActions>();
                services.Fake<IConfigurationService>();
                services.Fake<IElectronicKeysService>().On["GetElectronicKeyByID"] = args => new ElectronicKey { IDSystem = 2, ID = (int)args[1] };
                services.Fake<IDynamicKeyJobsService>().On["GetKeyJobsNotInControllerByKey"] = args =>
                    new ObservableCollection<Job>(jobs.Where(job => job.IDElement == ((ElectronicKey)args[0]).ID));
                services.Fake<IControllersService>().On["SendJobsToController"] = args =>
                {
                    sent.AddRange((List<Job>)args[2]);
                    return Task.FromResult(new RestResult<bool>(HttpStatusCode.OK, true));
                };
                ExecutedJobsTests.ForgetFinderServices();
                services.Undo(() => { ProgramContext.Current.System.CurrentSystem = system; ExecutedJobsTests.ForgetFinderServices(); });
                ProgramContext.Current.System.CurrentSystem = new SystemData { ID = 2, SystemNumber = "S-2" };
                var send = typeof(ControllerActions).GetMethod("InternalSendJobsToControllerAsync", BindingFlags.NonPublic | BindingFlags.Instance);
                Assert.True(await (Task<bool>)send.Invoke(new ControllerActions(), new object[] { new ObservableCollection<Job>(jobs), false }));

                Assert.Equal(new[] { "41,40", "51,50" }, sent.Select(job => job.LinkedJobs));
                Assert.All(jobs, job => Assert.Equal(JobStatus.SentToController, job.Status));
            }
        }
    }
}
