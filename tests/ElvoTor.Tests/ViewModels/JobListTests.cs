using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using ElvoTor.Actions;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Managers.MessageDialogs.Interfaces;
using ElvoTor.Managers.MessageDialogs.Types;
using ElvoTor.Managers.Messages;
using ElvoTor.Managers.Messages.Interfaces;
using ElvoTor.Managers.Parameters.Interfaces;
using ElvoTor.Messages.Jobs;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.CKeys;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Lockchart;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.LazyFinders;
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

        // A cylinder's planned jobs are listed as not allowed while a C-key without access to it
        // is authenticated, and as planned again once a master key is; the jobs the service
        // holds stay planned, and a send leaves out the row listed as not allowed.
        [Fact]
        public void PlannedJobsListedAsNotAllowedStayPlannedInTheService()
        {
            var jobs = new ObservableCollection<Job>
            {
                new Job { IDSystem = 1, ID = 10, ElementType = JobElement.Cylinder, IDElement = 2, CylinderSide = LockchartAccessSide.A, Status = JobStatus.Planned },
                new Job { IDSystem = 1, ID = 11, ElementType = JobElement.Cylinder, IDElement = 2, CylinderSide = LockchartAccessSide.A, Status = JobStatus.Planned },
            };
            var access = new Accesses();
            access.SetAccess(1, new AccessTypes(AccessType.CKeyOFF, AccessType.CKeyOFF));
            ProgramContextAuthentication authentication = ProgramContext.Current.Authentication;
            CKey key = authentication.AuthenticatedCKey;
            Accesses accesses = authentication.CKeyAccesses;
            FieldInfo cylinderFinder = typeof(CylinderLazyFinder).GetField("_cylindersService", BindingFlags.NonPublic | BindingFlags.Static);
            using (var services = new Registered())
            {
                cylinderFinder.SetValue(null, null);
                services.Undo(() => { authentication.AuthenticatedCKey = key; authentication.CKeyAccesses = accesses; cylinderFinder.SetValue(null, null); });
                services.Fake<ICylindersService>().On["GetCylinderByID"] = a => new Cylinder { IDSystem = 1, ID = 2, AccessesIndex = 1 };
                var cylinderJobs = services.Fake<ICylinderJobsService>();
                cylinderJobs.On["GetCylinderJobsBySystem"] = a => jobs;
                cylinderJobs.On["GetPlannedJobsByCylinder"] = a => new ObservableCollection<Job>(jobs.Where(j => j.Status == JobStatus.Planned));
                MethodInfo toSend = typeof(JobActions).GetMethod("GetCylinderJobsToResendToLOT", BindingFlags.NonPublic | BindingFlags.Instance);
                authentication.CKeyAccesses = access;

                authentication.AuthenticatedCKey = new CKey { IDSystem = 1, ID = 4, Type = CKeyType.Normal };
                Job listed = new JobActions().GetCylinderJobsBySystem(1).Single();
                Assert.Equal(JobStatus.NotAllowed, listed.Status);
                Assert.Equal(2, listed.TaskQty);
                Assert.All(jobs, j => Assert.Equal(JobStatus.Planned, j.Status));
                // The send to this C-key leaves the row listed as not allowed out.
                Assert.Empty((ObservableCollection<Job>)toSend.Invoke(new JobActions(), new object[] { new ObservableCollection<Job> { listed } }));

                authentication.AuthenticatedCKey = new CKey { IDSystem = 1, ID = 1, Type = CKeyType.Master };
                listed = new JobActions().GetCylinderJobsBySystem(1).Single();
                Assert.Equal(JobStatus.Planned, listed.Status);
                Assert.Equal(2, ((ObservableCollection<Job>)toSend.Invoke(new JobActions(), new object[] { new ObservableCollection<Job> { listed } })).Count);
            }
        }
    }
}
