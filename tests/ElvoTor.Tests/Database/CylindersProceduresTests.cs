using System;
using ElvoTor.DataModel;
using ElvoTor.DataModel.CylinderFirmwareUpgrade;
using ElvoTor.DataModel.Events;
using ElvoTor.DataModel.Lists.AuditTrailList;
using ElvoTor.Transceivers.DatabaseTransceivers;
using ElvoTor.Types.Events;
using Xunit;
using static ElvoTor.Tests.Database.RecordingDatabase;

namespace ElvoTor.Tests.Database
{
    [Collection("ServiceLocator")]
    public class CylindersProceduresTests
    {
        [Fact]
        public void TheCylinderJobControllerRemotePDEventAuditTrailFirmwareAndScheduleCallsFindTheirProcedures()
        {
            using (var db = new RecordingDatabase())
            {
                var cylinders = new CylindersTransceiver();
                Call(() => cylinders.GetCylindersBySystem(1));
                Call(() => cylinders.CreateCylinder(new Cylinder()));
                Call(() => cylinders.UpdateCylinder(new Cylinder()));
                Call(() => cylinders.UpdateCylinderExternalID(new Cylinder()));
                Call(() => cylinders.DeleteCylindersBySystem(1));
                Call(() => cylinders.DeleteCylinder(new Cylinder()));
                Call(() => cylinders.MoveCylinderPositions(1, 2, 3));
                Call(() => cylinders.MoveCylinderPositionsInversed(1, 2, 3));
                var groups = new CylinderGroupsTransceiver();
                Call(() => groups.GetCylinderGroupsBySystem(1));
                Call(() => groups.CreateCylinderGroup(new CylinderGroup()));
                Call(() => groups.UpdateCylinderGroup(new CylinderGroup()));
                Call(() => groups.DeleteCylinderGroupsBySystem(1));
                Call(() => groups.DeleteCylinderGroup(new CylinderGroup()));
                Call(() => groups.MoveCylinderGroupPositions(1, 2, 3));
                var cliqGroups = new CLIQCylinderGroupsTransceiver();
                Call(() => cliqGroups.GetCLIQCylinderGroupsBySystem(1));
                Call(() => cliqGroups.CreateCLIQCylinderGroup(new CLIQCylinderGroup()));
                Call(() => cliqGroups.UpdateCLIQCylinderGroup(new CLIQCylinderGroup()));
                Call(() => cliqGroups.DeleteCLIQCylinderGroupsBySystem(1));
                Call(() => cliqGroups.DeleteCLIQCylinderGroup(new CLIQCylinderGroup()));
                var jobs = new JobsTransceiver();
                var job = new Job { ExtraData = new byte[1], JobKey = new byte[1] };
                Call(() => jobs.GetCylinderJobsBySystem(1));
                Call(() => jobs.GetDynamicKeyJobsBySystem(1));
                Call(() => jobs.GetLOTJobsBySystem(1));
                Call(() => jobs.CreateJob(job));
                Call(() => jobs.UpdateJob(job));
                Call(() => jobs.DeleteJobsBySystem(1));
                Call(() => jobs.DeleteJob(job));
                Call(() => jobs.DeleteJobsByDynamicKey(1, 2));
                var controllers = new ControllersTransceiver();
                Call(() => controllers.GetControllerBySystem(1));
                Call(() => controllers.CreateController(new Controller()));
                Call(() => controllers.UpdateController(new Controller()));
                Call(() => controllers.DeleteControllersBySystem(1));
                var remotePDs = new RemotePDsTransceiver();
                Call(() => remotePDs.GetRemotePDsBySystem(1));
                Call(() => remotePDs.CreateRemotePD(new RemotePD()));
                Call(() => remotePDs.UpdateRemotePD(new RemotePD()));
                Call(() => remotePDs.DeleteRemotePDsBySystem(1));
                var events = new EventsTransceiver();
                Call(() => events.GetImportCreationEventsBySystem(1));
                Call(() => events.DeleteImportCreationEventsBySystem(1));
                Call(() => events.CreateImportCreationEvent(new EventImportCreationInformation(EventElementType.Cylinder, 2)));
                Call(() => events.DeleteImportCreationEvent(new EventImportCreationInformation(EventElementType.Cylinder, 2)));
                Call(() => events.GetStatusChangeEventsByElement(1, EventElementType.Cylinder, 2));
                Call(() => events.DeleteStatusChangeEventsBySystem(1));
                Call(() => events.CreateStatusChangeEvent(new EventStatusChangeInformation(EventElementType.Cylinder, 2)));
                Call(() => events.DeleteStatusChangeEventsByElement(1, EventElementType.Cylinder, 2));
                Call(() => events.GetStatusChangeEventsBySystem(1));
                Call(() => events.DeleteStatusChangeEventsByID(1));
                Call(() => events.GetAccessChangeEventsByElement(1, EventElementType.Cylinder, 2));
                Call(() => events.GetAccessChangeEventsBySystem(1));
                Call(() => events.DeleteAccessChangeEventsBySystem(1));
                Call(() => events.CreateAccessChangeEvent(new EventAccessChangeInformation(EventElementType.Cylinder, 2)));
                Call(() => events.DeleteAccessChangeEventsByElement(1, EventElementType.Cylinder, 2));
                Call(() => events.DeleteAccessChangeEventsByID(1));
                Call(() => events.DeleteChangesInCylindersByKeyLines(1, 2));
                Call(() => events.GetFileManagementEventBySystem(1));
                Call(() => events.CreateFileManagementEvent(new EventFileManagement()));
                Call(() => events.DeleteFileManagementEventByElement(1, 2));
                Call(() => events.DeleteFileManagementEventsBySystem(1));
                var keyAuditTrail = new AuditTrailKeysTransceiver();
                Call(() => keyAuditTrail.GetAuditTrailBySystem(1));
                Call(() => keyAuditTrail.GetAuditTrailByKey(1, 2));
                Call(() => keyAuditTrail.GetLatestAuditTrailDatetimeByKey(1, 2));
                Call(() => keyAuditTrail.CreateAuditTrailItem(new KeyAuditTrailItem()));
                Call(() => keyAuditTrail.DeleteKeyAuditTrail(1, 2));
                Call(() => keyAuditTrail.DeleteAuditTrailByDatetime(DateTime.Now));
                Call(() => keyAuditTrail.DeleteAuditTrailBySystem(1));
                var cylinderAuditTrail = new AuditTrailCylindersTransceiver();
                Call(() => cylinderAuditTrail.GetAuditTrailBySystem(1));
                Call(() => cylinderAuditTrail.GetAuditTrailByCylinder(1, 2, 0));
                Call(() => cylinderAuditTrail.CreateAuditTrailItem(new CylinderAuditTrailItem()));
                Call(() => cylinderAuditTrail.DeleteCylinderAuditTrail(1, 2, 0));
                Call(() => cylinderAuditTrail.DeleteAuditTrailByDatetime(DateTime.Now));
                Call(() => cylinderAuditTrail.DeleteAuditTrailBySystem(1));
                var sessions = new CylinderFirmwareUpgradeSessionsTransceiver();
                Call(() => sessions.GetCylinderFirmwareUpgradeSessionByID(1, 2));
                Call(() => sessions.GetCylinderFirmwareUpgradeSessionsBySystem(1));
                Call(() => sessions.CreateCylinderFirmwareUpgradeSession(new CylinderFirmwareUpgradeSession()));
                Call(() => sessions.DeleteCylinderFirmwareUpgradeSessionsBySystem(1));
                var items = new CylinderFirmwareUpgradeSessionItemsTransceiver();
                Call(() => items.GetCylinderFirmwareUpgradeSessionItemsBySession(1, 2));
                Call(() => items.CreateCylinderFirmwareUpgradeSessionItem(new CylinderFirmwareUpgradeSessionItem()));
                Call(() => items.DeleteCylinderFirmwareUpgradeSessionItemsBySystem(1));
                var firmwares = new EncryptedFirmwaresTransceiver();
                Call(() => firmwares.GetEncryptedFirmwaresBySystem(1));
                Call(() => firmwares.CreateEncryptedFirmware(new EncryptedFirmware()));
                Call(() => firmwares.DeleteEncryptedFirmwaresBySystem(1));
                Call(() => firmwares.UpdateEncryptedFirmware(new EncryptedFirmware()));
                var templates = new ScheduleTemplatesTransceiver();
                Call(() => templates.GetScheduleTemplatesBySystem(1));
                Call(() => templates.CreateScheduleTemplate(new ScheduleTemplate()));
                Call(() => templates.UpdateScheduleTemplate(new ScheduleTemplate()));
                Call(() => templates.DeleteScheduleTemplatesBySystem(1));
                Call(() => templates.DeleteScheduleTemplate(new ScheduleTemplate()));

                Assert.Equal(85, System.Linq.Enumerable.Count(db.Called));
                Assert.Empty(db.Mismatches());
            }
        }
    }
}
