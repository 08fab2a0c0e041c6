using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using ElvoTor.Actions;
using ElvoTor.CLIQApi;
using ElvoTor.CLIQApi.CLIQAPICommands;
using ElvoTor.CLIQApi.Exceptions.Firmwares;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Parts;
using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.CLIQApi.Types;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Base;
using ElvoTor.DataModel.Events;
using ElvoTor.DataModel.SubModel.AuditTrails;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Managers.MessageDialogs.Interfaces;
using ElvoTor.Managers.Messages;
using ElvoTor.Managers.Messages.Interfaces;
using ElvoTor.Messages.Jobs;
using ElvoTor.Messages.ScheduleTemplates;
using ElvoTor.Services;
using ElvoTor.Services.Interfaces;
using ElvoTor.Tests.CLIQ;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.UIModel.CKeyTasks;
using ElvoTor.Types.CKeyTasks;
using ElvoTor.Types.EncryptedFirmwares;
using ElvoTor.Types.Events;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Lockchart;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Jobs.JobProcessors;
using ElvoTor.Utils.Jobs.JobRemovers;
using ElvoTor.Utils.Jobs.JobTaskGenerators;
using Xunit;

namespace ElvoTor.Tests.Jobs.Remote
{
    [Collection("ServiceLocator")] // the program's service registry is shared and not thread-safe
    public class JobsTests
    {
        // The programming device's identity answer (see ElementIdentityTests).
        private static CLIQAPIResponseCommand Identity() => new CLIQAPIResponseCommand { DTA = new byte[] { 0 }.Concat(Encoding.ASCII.GetBytes("M1234567").Concat(new byte[7]))
            .Concat(new byte[] { 65, 0x02, 0x01, 0x04, 0x03, 0x14, 60, 0 }).ToArray() };

        // One for the class: the program's cylinder finder keeps the first cylinder service it gets.
        private static readonly Fake<ICylindersService> Cylinders = new Fake<ICylindersService>();

        private static Job CylinderJob(JobReason reason, Cylinder cylinder, JobExtraData extraData)
        {
            Cylinders.Answer = call => call.MethodName == nameof(ICylindersService.GetCylinderByID) ? cylinder : null;
            return new Job { Reason = reason, ElementType = JobElement.Cylinder, IDSystem = 1, IDElement = 7,
                CylinderSide = LockchartAccessSide.B, ExtraData = extraData.Serialize() };
        }

        [Fact]
        public void SynchronisedOptionsAreStoredOnTheJobsCylinderSideAndUnreadableDataFailsTheJob()
        {
            using (var services = new Registered())
            {
                var cylinder = new Cylinder();
                byte[] options = { 1, 2, 3, 4, 5, 6, 7, 8 };
                var job = CylinderJob(JobReason.SynchronizeCOptions, cylinder, new JobExtraDataSyncCOptions(options));
                Cylinders.Calls.Clear();
                services.Add(Cylinders.Object);

                Assert.True(new JobProcessor().ProcessJob(job, 1, CLIQAPIPDPort.PD));
                Assert.Equal(options, cylinder.COptionsB.COptions);
                Assert.Equal(new byte[8], cylinder.COptionsA.COptions);
                Assert.Same(cylinder, Cylinders.Calls.Single(c => c.MethodName == nameof(ICylindersService.UpdateCylinder)).Args[0]);

                job.ExtraData = options;
                Assert.False(new JobProcessor().ProcessJob(job, 1, CLIQAPIPDPort.PD));
                job.Reason = JobReason.UpdateValidity; // no processor for it
                Assert.False(new JobProcessor().ProcessJob(job, 1, CLIQAPIPDPort.PD));
                Assert.Single(Cylinders.Calls, c => c.MethodName == nameof(ICylindersService.UpdateCylinder));
            }
        }

        [Fact]
        public void RemovingTheLastOptionsSynchronisationOfACylinderClearsItsJobStatus()
        {
            using (var services = new Registered())
            {
                var cylinder = new Cylinder { IDSystem = 1, ID = 7, JobElementStatus = JobElementStatus.CylinderPlanned };
                var job = CylinderJob(JobReason.SynchronizeCOptions, cylinder, new JobExtraDataSyncCOptions(new byte[8]));
                services.Add(Cylinders.Object);
                var jobs = services.Fake<ICylinderJobsService>();
                services.Fake<ILOTJobsService>();

                new JobRemover().RemoveCylinderJob(job);
                Assert.Same(job, jobs.Calls.Single(c => c.MethodName == nameof(ICylinderJobsService.DeleteJob)).Args[0]);
                Assert.Equal(JobElementStatus.None, cylinder.JobElementStatus);
            }
        }

        [Fact]
        public void AnEmptyAuditTrailIsStoredEmptyAndTheSidesListSizesAreTakenFromTheSizesBlock()
        {
            using (var services = new Registered())
            {
                var cylinder = new Cylinder();
                var job = CylinderJob(JobReason.ReadAuditTrail, cylinder, new JobExtraDataAuditTrailFilter());
                services.Add(Cylinders.Object);
                services.Fake<ICKeyTasksService>().Answer = call => new System.Collections.Generic.List<CKeyTask> { new CKeyTask(1, 31, 5), new CKeyTask(1, 31, 6) };
                var trail = services.Fake<IAuditTrailCylindersService>();
                services.Fake<IMessageManager>();
                // The cylinder's audit trail comes back without a single event; its 24-byte list
                // sizes block holds four maximums, a reserved word and SysLog, then the same six
                // current sizes (LOAK 1, LOUK 2, NAT 3, FAT 4).
                byte[] sizes = { 10, 0, 20, 0, 30, 0, 40, 0, 0, 0, 50, 0, 1, 0, 2, 0, 3, 0, 4, 0, 0, 0, 5, 0 };
                var tasks = new Fake<ICLIQAPICKeyTasks>();
                tasks.On[nameof(ICLIQAPICKeyTasks.ReadCKeyTaskDataBlock)] = a => new CLIQAPIReadTaskFromCKeyResultInformation(CLIQAPIReadTaskFromCKeyResult.OK, true, (short)a[1] == 5 ? new byte[0] : sizes);
                services.Fake<ICLIQAPI>().On["get_CKeyTasks"] = a => tasks.Object;

                Assert.True(new JobProcessor().ProcessJob(job, 1, CLIQAPIPDPort.PD));
                Assert.Single(trail.Calls, c => c.MethodName == nameof(IAuditTrailCylindersService.DeleteCylinderAuditTrail));
                Assert.DoesNotContain(trail.Calls, c => c.MethodName == nameof(IAuditTrailCylindersService.CreateAuditTrailItem));
                Assert.Equal(new[] { 1, 2, 3, 4 }, new[] { cylinder.ListSizesB.LOAKCurrentSize, cylinder.ListSizesB.LOUKCurrentSize, cylinder.ListSizesB.NATCurrentSize, cylinder.ListSizesB.FATCurrentSize });
            }
        }

        [Fact]
        public void AnAuditTrailReadForSpecificDatesKeepsTheEventsFromTheFirstToTheLastDay()
        {
            using (var services = new Registered())
            {
                services.Fake<IElectronicKeysService>().Answer = call => new ElectronicKey { ID = 5, DeviceType = KeyDeviceType.QuartzKey };
                services.Fake<IHandOutsService>().Answer = call => new ObservableCollection<HandOut>();
                // A quartz key's events on 1 to 4 January 2000 (day words 1 to 4), at midnight.
                byte[] data = Enumerable.Range(1, 4).SelectMany(day => new byte[] { 1, 9, 0, 1, 0, (byte)day, 0, 0, 0, 0, 2, 0 }).ToArray();
                var filter = new JobExtraDataAuditTrailFilter(new DateTime(2000, 1, 2), new DateTime(2000, 1, 3));

                var events = new JobProcessorReadCylinderAuditTrail().ParseCylinderAuditTrailEvents(1, 7, data, filter.Serialize(), LockchartAccessSide.A);

                Assert.Equal(new[] { new DateTime(2000, 1, 2), new DateTime(2000, 1, 3) }, events.Select(e => e.DateTime));
            }
        }

        [Fact]
        public void ACylinderJobIsPlannedUnderTheNextJobNumberAndAnnouncedAndOnlyPendingJobsCountAsPending()
        {
            using (var services = new Registered())
            {
                var counters = services.Fake<ISystemCountersService>();
                counters.Answer = call => call.MethodName == nameof(ISystemCountersService.GetNextIDJob) ? (object)31 : null;
                var jobs = services.Fake<ICylinderJobsService>();
                IMessageManager messages = new MessageManager(null);
                services.Add(messages);
                int refreshes = 0;
                Action<RefreshJobNotificationsMessage> onRefresh = m => refreshes++;
                messages.Subscribe(onRefresh, true);
                var cylinder = new Cylinder { IDSystem = 2, ID = 7 };

                new JobActions().CreateCylinderJob(cylinder, JobType.AuditTrail, JobReason.SwitchAuditTrail, 0, LockchartAccessSide.B, new byte[] { 1 });
                var job = (Job)jobs.Calls.Single().Args[0];
                Assert.Equal(new[] { 31, 2, 7 }, new[] { job.ID, job.IDSystem, job.IDElement });
                Assert.Equal(JobStatus.Planned, job.Status);
                Assert.Equal(JobElement.Cylinder, job.ElementType);
                Assert.Equal(LockchartAccessSide.B, job.CylinderSide);
                Assert.Equal(new[] { 2 }, counters.Calls.Where(c => c.MethodName == nameof(ISystemCountersService.GetNextIDJob)).Select(c => (int)c.Args[0]));
                Assert.Contains(counters.Calls, c => c.MethodName == nameof(ISystemCountersService.UpdateSystemCounters));
                Assert.Equal(1, refreshes);

                jobs.Answer = call => new ObservableCollection<Job> { job };
                Assert.False(new JobActions().AreThereCylinderJobsPending(2));
                job.Status = JobStatus.Pending;
                Assert.True(new JobActions().AreThereCylinderJobsPending(2));
            }
        }

        [Fact]
        public void SwitchingTheAuditTrailReadsWritesAndRereadsTheSidesOptionsWithOnlyTheAuditBitChanged()
        {
            using (var services = new Registered())
            {
                services.Add(Cylinders.Object);
                var cylinder = new Cylinder { CLIQGroupA = 1, CLIQUIDA = 2, CLIQGroupB = 3, CLIQUIDB = 4 };
                cylinder.COptionsB = new CLIQAPICOptions(new byte[] { 9, 0x04, 0, 0, 0, 0, 0, 0 });
                var job = CylinderJob(JobReason.SwitchAuditTrail, cylinder, new JobExtraDataSwitchAuditTrail(true));

                var tasks = new JobTaskGenerator().GenerateJobTasks(job);
                Assert.Equal(new[] { CKeyTaskType.ReadCOptions, CKeyTaskType.SwitchAuditTrail, CKeyTaskType.ReadCOptions }, tasks.Select(t => t.TaskType).ToArray());
                var write = (CKeyTaskSwitchAuditTrail)tasks[1].Data;
                Assert.Equal(new[] { 3, 4 }, new[] { write.CylinderGroup, write.CylinderUID });
                Assert.Equal(new byte[] { 9, 0x05, 0, 0, 0, 0, 0, 0 }, write.CylinderCOptions);
                Assert.Equal(4, ((CKeyTaskReadCOptions)tasks[2].Data).CylinderUID);

                cylinder.COptionsB = new CLIQAPICOptions(new byte[] { 9, 0x05 });
                job.ExtraData = new JobExtraDataSwitchAuditTrail(false).Serialize();
                Assert.Equal(new byte[] { 9, 0x04, 0, 0, 0, 0, 0, 0 }, ((CKeyTaskSwitchAuditTrail)new JobTaskGenerator().GenerateJobTasks(job)[1].Data).CylinderCOptions);
                job.Reason = JobReason.UpdateValidity;
                Assert.Null(new JobTaskGenerator().GenerateJobTasks(job));
            }
        }

        [Fact]
        public void AKeysStatusChangeIsRecordedAsAnEventOfTheKeyAndAFailedSaveIsReported()
        {
            using (var services = new Registered())
            {
                var events = services.Fake<IEventsStatusChangeService>();
                var dialogs = services.Fake<IMessageDialogManager>();
                services.Fake<ILanguageManager>();
                var key = new ElectronicKey { IDSystem = 2, ID = 15, Status = KeyStatus.Lost, IDKeyHolder = 4 };

                new EventActions().GenerateElectronicKeyStatusChangeEvent(key, DateTime.MinValue, new CKey { ID = 9 }, "lost on site");
                var recorded = (EventStatusChangeInformation)events.Calls.Single().Args[0];
                Assert.Equal(EventElementType.ElectronicKey, recorded.ID.ElementType);
                Assert.Equal(new[] { 2, 15, 9, 4 }, new[] { recorded.IDSystem, recorded.ID.IDElement, recorded.IDCKey, recorded.IDKeyHolder });
                Assert.Equal(KeyStatus.Lost, recorded.GetStatus<KeyStatus>());
                Assert.Equal("lost on site", recorded.Comments);
                Assert.Empty(dialogs.Calls);

                events.Answer = call => throw new InvalidOperationException("no database");
                new EventActions().GenerateElectronicKeyStatusChangeEvent(key, DateTime.MinValue, new CKey { ID = 9 }, "");
                Assert.Equal(nameof(IMessageDialogManager.ShowError), dialogs.Calls.Single().MethodName);
            }
        }

        [Fact]
        public void DirectFirmwareUpgradeRefusesAFirstGenerationElementAfterReadingItsStatus()
        {
            using (var services = new Registered())
            {
                var device = Device.OnThePort();
                services.Add<ICLIQAPIInformation>(new CLIQAPIInformation());
                device.Answer = q => new CLIQAPIResponseCommand { DTA = new byte[] { 0, 0, 0x06, 0x00, 0, 0 } };
                var firmware = new EncryptedFirmware { Type = EncryptedFirmwareType.Key };

                Assert.Throws<CLIQAPICommandNotValidForThisASICVersionException>(() => new CLIQAPIFirmwareUpgrade().DirectFirmwareUpgrade(CLIQAPIPDPort.PD, firmware, firmware));
                Assert.Equal(21, device.Requests.Single().CMD);
            }
        }

        [Fact]
        public void LocalPDSetUpKeepsAnAnsweringPortAndSilentlyGivesUpWithTheSettingsUnchanged()
        {
            using (var services = new Registered())
            {
                var device = Device.OnThePort();
                var settings = ServiceLocator.Current.GetService<ICLIQAPISettings>();
                int comPort = settings.ComPort, comSpeed = settings.ComSpeed;
                services.Add<ICLIQAPIInformation>(new CLIQAPIInformation());
                services.Add<ICLIQAPILocalPD>(new CLIQAPILocalPD());
                services.Add<ICLIQAPI>(new CLIQAPI());
                settings.ComPort = 3;
                settings.ComSpeed = 115200;
                try
                {
                    device.Answer = q => Identity();
                    Assert.True(new LocalPDActions().SetupLocalPDComunication(true));
                    Assert.Equal(0x01, device.Requests.Single().CMD);

                    device.Answer = q => new CLIQAPIResponseCommand { DTA = new byte[3] };
                    Assert.False(new LocalPDActions().SetupLocalPDComunication(true));
                    Assert.Equal(3, settings.ComPort);
                    Assert.Equal(115200, settings.ComSpeed);
                }
                finally
                {
                    settings.ComPort = comPort;
                    settings.ComSpeed = comSpeed;
                }
            }
        }

        // An audit trail read of a key that reads its audit trail by itself is not counted, so
        // deleting it leaves the key counted for its other job.
        [Fact]
        public void DeletingAnUncountedAutomaticAuditTrailReadKeepsTheKeyCountedForItsOtherJob()
        {
            var key = new ElectronicKey { IDSystem = 1, ID = 5, AutomaticAT = true };
            var read = new Job { IDSystem = 1, ID = 1, ElementType = JobElement.DynamicKey, IDElement = 5, Type = JobType.AuditTrail, Reason = JobReason.ReadAuditTrail };
            var grant = new Job { IDSystem = 1, ID = 2, ElementType = JobElement.DynamicKey, IDElement = 5, Type = JobType.Authorizations, Reason = JobReason.Reprogramming };
            using (var services = new Registered())
            {
                RemoteController.ExecutedJobsTests.ForgetFinderServices();
                services.Undo(RemoteController.ExecutedJobsTests.ForgetFinderServices);
                services.Fake<IElectronicKeysService>().On["GetElectronicKeyByID"] = a => key;
                services.Fake<IJobsTransceiver>().On["GetDynamicKeyJobsBySystem"] = a => new ObservableCollection<Job> { read, grant };
                services.Fake<IMessageManager>();
                var jobs = new DynamicKeyJobsService();
                Assert.Equal(1, jobs.CountDynamicKeysWithJobs(1));

                jobs.DeleteJob(read);
                Assert.Equal(1, jobs.CountDynamicKeysWithJobs(1));
            }
        }

        [Fact]
        public void AnUpdatedScheduleTemplateIsSavedAndAnnouncedButAFailedSaveIsNot()
        {
            using (var services = new Registered())
            {
                var templates = services.Fake<IScheduleTemplatesService>();
                services.Fake<ISystemsService>().Answer = call => new SystemData();
                IMessageManager messages = new MessageManager(null);
                services.Add(messages);
                int announced = 0;
                Action<ScheduleTemplateChangedMessage> onChanged = m => announced++;
                messages.Subscribe(onChanged, true);
                var dialogs = services.Fake<IMessageDialogManager>();
                services.Fake<ILanguageManager>();
                var template = new ScheduleTemplate { IDSystem = 1 };

                new ScheduleTemplatesActions().UpdateScheduleTemplate(template);
                Assert.Same(template, templates.Calls.Single(c => c.MethodName == nameof(IScheduleTemplatesService.UpdateScheduleTemplate)).Args[0]);
                Assert.Equal(1, announced);
                Assert.Empty(dialogs.Calls);

                templates.Answer = call => throw new InvalidOperationException("no database");
                new ScheduleTemplatesActions().UpdateScheduleTemplate(template);
                Assert.Equal(1, announced);
                Assert.Equal(nameof(IMessageDialogManager.ShowInformation), dialogs.Calls.Single().MethodName);
            }
        }
    }
}
