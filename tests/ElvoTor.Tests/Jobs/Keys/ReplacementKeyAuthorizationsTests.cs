using System.Collections.Generic;
using System.Linq;
using ElvoTor.Actions;
using ElvoTor.Actions.Interfaces;
using ElvoTor.CLIQApi.Types;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.Managers.Messages;
using ElvoTor.Managers.Messages.Interfaces;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Lockchart;
using ElvoTor.Utils.Lockchart;
using Xunit;

namespace ElvoTor.Tests.Jobs.Keys
{
    // A broken or lost key's lockchart authorizations are copied to its replacement key cell by
    // cell (ElectronicKeyActions.CopyElectronicKeyAuthorizations), each change carried by a
    // cylinder job of the program's own job actions.
    [Collection("ServiceLocator")] // the program's service registry is shared and not thread-safe
    public class ReplacementKeyAuthorizationsTests
    {
        private readonly Accesses source = new Accesses(), target = new Accesses();
        private readonly List<Job> jobs = new List<Job>();
        private readonly Cylinder cylinder = new Cylinder { IDSystem = 1, ID = 7, Type = CylinderType.EM, AccessesIndex = 3,
            ProgrammedModeA = CLIQAPIProgrammingMode.Functional, CLIQGroupA = 10, CLIQUIDA = 20 };
        private readonly ElectronicKey lostKey = new ElectronicKey { IDSystem = 1, ID = 4, Status = KeyStatus.Lost };
        private readonly ElectronicKey replacement = new ElectronicKey { IDSystem = 1, ID = 5 };

        // The program's job actions over cylinder jobs kept in the given list, as the lockchart
        // transitions plan and undo them.
        internal static void AddJobServices(Registered services, List<Job> jobs, IAccessesService accesses)
        {
            var cylinderJobs = new Fake<ICylinderJobsService>();
            cylinderJobs.On["CreateCylinderJob"] = a => { jobs.Add((Job)a[0]); return null; };
            cylinderJobs.On["GetCylinderJob"] = a => jobs.FirstOrDefault(j => j.IDElement == (int)a[1] && j.Reason == (JobReason)a[3]
                && j.IDAuxElement == (int)a[4] && j.CylinderSide == (LockchartAccessSide)a[5]);
            cylinderJobs.On["DeleteJob"] = a => { jobs.Remove((Job)a[0]); return null; };
            cylinderJobs.On["AreTherePlannedJobsForCylinder"] = a => jobs.Count > 0;
            var counters = new Fake<ISystemCountersService>();
            counters.On["GetNextIDJob"] = a => 100 + jobs.Count;
            services.Add<IAccessesService>(accesses);
            services.Add<ICylinderJobsService>(cylinderJobs.Object);
            services.Add<ICylindersService>(new Fake<ICylindersService>().Object);
            services.Add<ISystemCountersService>(counters.Object);
            services.Add<IMessageManager>(new MessageManager(null));
            services.Add<IJobActions>(new JobActions());
        }

        private bool Copy(LockchartAccessSide side = LockchartAccessSide.A)
        {
            using (var services = new Registered())
            {
                AddJobServices(services, jobs, new Fake<IAccessesService>().Object);
                return new LockchartAccessesElectronicKeyForCopyAuthorizationsTransition().Transition(cylinder, side, lostKey, replacement, source, target);
            }
        }

        [Fact]
        public void TheReplacementGetsAPlannedJobForEachCellWhereItDiffersFromTheLostKey()
        {
            source.SetAccessA(3, AccessType.ON);
            target.SetAccessA(3, AccessType.OFF);

            Assert.True(Copy(LockchartAccessSide.Both)); // both sides asked: the programmed side A is used
            Assert.Equal(AccessType.Plus, target.GetAccessA(3));
            var job = Assert.Single(jobs);
            Assert.Equal((100, 7, JobStatus.Planned, JobType.Authorizations, JobReason.AddElectronicKeyPermission, 5, LockchartAccessSide.A),
                (job.ID, job.IDElement, job.Status, job.Type, job.Reason, job.IDAuxElement, job.CylinderSide));
            Assert.Equal(JobElementStatus.CylinderPlanned, cylinder.JobElementStatus);
            Assert.False(Copy()); // already granted: nothing more

            source.SetAccessA(3, AccessType.OFF); // the pending grant is withdrawn with its job
            Assert.True(Copy());
            Assert.Equal(AccessType.OFF, target.GetAccessA(3));
            Assert.Empty(jobs);
            Assert.Equal(JobElementStatus.None, cylinder.JobElementStatus);

            target.SetAccessA(3, AccessType.ON_ON);
            Assert.True(Copy());
            Assert.Equal(AccessType.ON_Minus, target.GetAccessA(3)); // only the part after the underscore follows
            Assert.Equal(JobReason.RemoveElectronicKeyPermission, Assert.Single(jobs).Reason);
        }

        [Fact]
        public void MechanicalUnprogrammedOrDisabledCellsAndDynamicTargetsOfPlainKeysStayAsTheyAre()
        {
            source.SetAccess(3, new AccessTypes(AccessType.OFF, AccessType.ON));
            target.SetAccess(3, new AccessTypes(AccessType.ON_ON, AccessType.OFF));

            Assert.False(Copy(LockchartAccessSide.B)); // side B of an EM cylinder is mechanical
            replacement.DeviceType = KeyDeviceType.DynamicKey;
            Assert.False(Copy());
            replacement.DeviceType = lostKey.DeviceType;
            source.SetAccessA(3, AccessType.Disabled);
            Assert.False(Copy());
            source.SetAccessA(3, AccessType.OFF);
            cylinder.CLIQUIDA = 0;
            Assert.False(Copy());

            Assert.Equal((AccessType.ON_ON, AccessType.OFF), (target.GetAccessA(3), target.GetAccessB(3)));
            Assert.Empty(jobs);
        }
    }
}
