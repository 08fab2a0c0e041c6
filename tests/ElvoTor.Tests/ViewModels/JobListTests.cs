using System;
using System.Collections.ObjectModel;
using System.Linq;
using ElvoTor.Actions;
using ElvoTor.Actions.Interfaces;
using ElvoTor.DataModel;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Managers.MessageDialogs.Interfaces;
using ElvoTor.Managers.MessageDialogs.Types;
using ElvoTor.Managers.Messages;
using ElvoTor.Managers.Messages.Interfaces;
using ElvoTor.Managers.Parameters.Interfaces;
using ElvoTor.Messages.Jobs;
using ElvoTor.UIModel.ViewProgressTasks;
using Xunit;

namespace ElvoTor.Tests.ViewModels
{
    // The job list's delete command for the cylinder jobs, as the list calls the job actions: it
    // asks first, deletes under the progress view and then asks the list to read its jobs again.
    [Collection("ServiceLocator")] // the program's service registry is shared and not thread-safe
    public class JobListTests
    {
        [Fact]
        public void DeletingTheCylinderJobsAsksFirstAndThenHasTheJobListReloaded()
        {
            using (var services = new Registered())
            {
                IMessageManager messages = new MessageManager(null);
                services.Add(messages);
                int reloads = 0;
                Action<RefreshJobListRequestMessage> onReload = m => reloads++;
                messages.Subscribe(onReload, true);
                var answer = MessageDialogButtonType.Cancel;
                services.Fake<IMessageDialogManager>().On["ShowQuestion_Cancel_OK"] = a => answer;
                services.Fake<ILanguageManager>();
                services.Fake<IParameterManager>();
                var progress = services.Fake<IProgressViewActions>();
                var jobs = new ObservableCollection<Job> { new Job() };

                new JobActions().DeleteCylinderJobs(jobs);
                Assert.Empty(progress.Calls);
                Assert.Equal(0, reloads);

                answer = MessageDialogButtonType.OK;
                new JobActions().DeleteCylinderJobs(jobs);
                Assert.Equal(ViewProgressTaskIDs.DeleteCylinderJobs, progress.Calls.Single().Args[0]);
                Assert.Equal(1, reloads);
            }
        }
    }
}
