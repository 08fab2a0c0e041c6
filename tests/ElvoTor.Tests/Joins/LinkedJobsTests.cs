using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using ElvoTor.Actions;
using ElvoTor.Actions.Interfaces;
using ElvoTor.DataModel;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Managers.MessageDialogs.Interfaces;
using ElvoTor.Managers.Messages.Interfaces;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Jobs;
using Xunit;

namespace ElvoTor.Tests.Joins
{
    [Collection("ServiceLocator")] // the program's service registry is shared and not thread-safe
    public class LinkedJobsTests
    {
        // A job sent to the controller lists the jobs it carries as the sending writes them:
        // its own ID, then the others, separated by commas.
        [Fact]
        public void JobsTakenBackFromTheControllerPutTheJobsTheyCarryBackToPending()
        {
            var sent = new Job { ID = 12, IDSystem = 1, Status = JobStatus.SentToController, LinkedJobs = "12,15,18" };
            var carried = new[] { 15, 18 }.Select(id => new Job { ID = id, IDSystem = 1, Status = JobStatus.SentToController }).ToList();
            var jobs = new Fake<IDynamicKeyJobsService>();
            jobs.On["GetDynamicKeyJobsByDynamicKey"] = a => new ObservableCollection<Job> { sent };
            jobs.On["GetDynamicKeyJobByID"] = a => (int)a[1] == 12 ? sent : carried.FirstOrDefault(j => j.ID == (int)a[1]);
            var controller = new Fake<IControllerActions>();
            controller.On["DeleteJobsFromControllerAsync"] = a => Task.FromResult(new List<int> { 12 });
            using (var services = new Registered())
            {
                services.Add(jobs.Object).Add(controller.Object).Fake<IMessageManager>();
                services.Fake<IDatabaseManager>();
                services.Fake<IMessageDialogManager>();
                services.Fake<ILanguageManager>();
                new ControllerActions().RequestReadController(new ObservableCollection<Job> { sent });
            }
            Assert.All(carried.Append(sent), job => Assert.Equal(JobStatus.Pending, job.Status));
        }
    }
}
