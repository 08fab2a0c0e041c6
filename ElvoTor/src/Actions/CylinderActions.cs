/*
 * Turns user requests from the cylinder screens into dialogs, database changes, planned jobs,
 * business log entries and notifications. ShowSwitchAuditTrailCard works out which electronic
 * sides of a cylinder are in functional mode and opens the audit trail dialog. Each side that
 * passes the credential check gets its previous switch job replaced by a new one inside one
 * transaction. MarkAsBroken and MarkAsLost run the same sequence with a different target status:
 * confirm, block on pending jobs, optionally drop planned jobs, collect notes, then commit the
 * status change, raise an event, log and notify. Dialogs and their results pass between this class
 * and the views through ParameterManager, so each parameter must be added before, or read after,
 * the matching ShowViewDialog call.
 */
using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.AuditTrails;
using ElvoTor.Managers;
using ElvoTor.Managers.Logs;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Cylinders;
using ElvoTor.Managers.MessageDialogs.Types;
using ElvoTor.Messages.Cylinders;
using ElvoTor.Messages.Lockchart;
using ElvoTor.Parameters.AuditTrail;
using ElvoTor.Parameters.Events;
using ElvoTor.Parameters.KeyBrokenLost;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Lockchart;
using ElvoTor.Utils.Cylinders;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Views.AuditTrail;
using ElvoTor.Views.Cylinders;
using ElvoTor.Views.Events;
using ElvoTor.Views.KeyBrokenLost;
using System;
using System.Transactions;

namespace ElvoTor.Actions
{
    /// <summary>
    /// Cylinders actions.
    /// </summary>
    public partial class CylinderActions : ActionsBase, ICylinderActions
    {
        /// <summary>
        /// Backing field for the lazily resolved progress view service; it stays null until the
        /// property below is first read.
        /// </summary>
        private IProgressViewActions _ProgressViewActions = null;
        /// <summary>
        /// Resolves the service from ServiceLocator.Current on first access and caches it in the
        /// field, so the locator is only consulted when the property is actually used, not at
        /// construction.
        /// </summary>
        private IProgressViewActions ProgressViewActions
        {
            get
            {
                if (this._ProgressViewActions == null)
                {
                    this._ProgressViewActions = ServiceLocator.Current.GetService<IProgressViewActions>();
                }
                return this._ProgressViewActions;
            }
        }

        private ICylinderJobsService _CylinderJobsService = null;
        /// <summary>
        /// Cached the same way as ProgressViewActions: the first read resolves the service and
        /// later reads reuse it. MarkAsBroken and MarkAsLost use this property, while
        /// ShowSwitchAuditTrailCard resolves its own local instance.
        /// </summary>
        private ICylinderJobsService CylinderJobsService
        {
            get
            {
                if (this._CylinderJobsService == null)
                {
                    this._CylinderJobsService = ServiceLocator.Current.GetService<ICylinderJobsService>();
                }
                return this._CylinderJobsService;
            }
        }

        /// <summary>
        /// Create a new instance of <see cref="CylinderActions"/>.
        /// </summary>
        public CylinderActions() : base() { }

        #region ICylinderActions

        /// <summary>
        /// Show context menu in Cylinders.
        /// </summary>
        public void ShowContextMenu()
        {
            var viewContextMenuCylinder = ViewManager.ShowViewDialog<ViewContextMenuCylinder>("Lbl_Cylinders");
        }

        /// <summary>
        /// Show card in Cylinders.
        /// </summary>
        public void ShowCard()
        {
            // Unlike the event logs and audit trail cards, no parameter is registered through
            // ParameterManager before this dialog opens.
            var cardCylinder = ViewManager.ShowViewDialog<ViewCylinderCard>("Lbl_CylinderCard");
        }

        /// <summary>
        /// Show switch audit trail card in Cylinders.
        /// </summary>
        /// <param name="cylinder">Cylinder.</param>
        public void ShowSwitchAuditTrailCard(Cylinder cylinder)
        {
            // Any exception in the whole flow, including the service and database calls, ends
            // here: it is logged and a generic error is shown. A transaction scope left without
            // Complete is disposed during unwinding, which rolls the ambient transaction back.
            try
            {
                // EE is the only type treated as having two electronic sides; every other type
                // goes through the single-side rules below.
                bool isSingleElectronicSide = true;
                if (cylinder.Type == CylinderType.EE)
                {
                    isSingleElectronicSide = false;
                }

                bool hasFunctionalSide = false;
                #region Detect if cylinder has a functional electronic side.

                if (isSingleElectronicSide)
                {
                    // EM and E_ are judged by ProgrammedModeA, ME and _E by ProgrammedModeB. Any
                    // other single-side type matches no case and keeps hasFunctionalSide false, so
                    // it is stopped by the check below.
                    switch (cylinder.Type)
                    {
                        case CylinderType.EM:
                        case CylinderType.E_:
                            if (cylinder.ProgrammedModeA == CLIQAPIProgrammingMode.Functional)
                            {
                                hasFunctionalSide = true;
                            }
                            break;
                        case CylinderType.ME:
                        case CylinderType._E:
                            if (cylinder.ProgrammedModeB == CLIQAPIProgrammingMode.Functional)
                            {
                                hasFunctionalSide = true;
                            }
                            break;
                    }
                }
                else
                {
                    // For an EE cylinder one functional side is enough. Example: side A functional
                    // and side B not gives true, and later only side A can receive a job.
                    if (cylinder.ProgrammedModeA == CLIQAPIProgrammingMode.Functional)
                    {
                        hasFunctionalSide = true;
                    }
                    if (cylinder.ProgrammedModeB == CLIQAPIProgrammingMode.Functional)
                    {
                        hasFunctionalSide = true;
                    }
                }

                #endregion

                // Returns before any parameter is registered or any dialog opens, so nothing is
                // changed for cylinders without a functional electronic side.
                if (!hasFunctionalSide)
                {
                    //ErrorSinceCylinderWithOneSide
                    MessageDialogManager.ShowInformation(this.LanguageManager["Information_ErrorSinceCylinderWithOneSide"]);
                    return;
                }

                // Registered before the dialog opens so the view can read the cylinder from
                // ParameterManager.
                ParameterManager.AddParameter(new SetupSwitchCylinderAuditTrailParameter(cylinder));
                var viewSwitchCylinderAuditTrailCard = ViewManager.ShowViewDialog<ViewSwitchCylinderAuditTrail>("Lbl_AuditTrail");

                // The job flow continues only if a SwitchAuditTrailParameter exists after the
                // dialog closes; without it the method returns and no job or status is written.
                if (!ParameterManager.ExistsParameter<SwitchAuditTrailParameter>())
                {
                    return;
                }

                SwitchAuditTrailParameter parameter = ParameterManager.GetParameter<SwitchAuditTrailParameter>();
                IJobActions jobActions = ServiceLocator.Current.GetService<IJobActions>();
                // Defaults to side A and switches to B only for ME and _E. This matches the
                // detection switch above, so the side that receives the job is the side whose mode
                // was found functional.
                LockchartAccessSide side = LockchartAccessSide.A;
                ICylinderJobsService cylinderJobsService = ServiceLocator.Current.GetService<ICylinderJobsService>();

                Cylinder currentCylinder = cylinder;

                if (isSingleElectronicSide)
                {
                    switch (currentCylinder.Type)
                    {
                        case CylinderType.ME:
                        case CylinderType._E:
                            side = LockchartAccessSide.B;
                            break;
                    }

                    #region Check credentials for electronic cylinders.
                    // Credentials are checked against the side that gets the job below.
                    bool isCredentialCheckOk = this.CheckCKeyAccess(
                        ProgramContext.Current.Authentication.AuthenticatedCKey,
                        currentCylinder,
                        side,
                        ignorepopup: false);

                    // A failed credential check returns before the job lookup, so no job is
                    // replaced and the cylinder status is left unchanged.
                    if (!isCredentialCheckOk)
                    {
                        return;
                    }

                    #endregion

                    // Finds an existing switch audit trail job for the same system, cylinder and
                    // side, with auxiliary element 0. It is deleted below so that at most one such
                    // job is kept per side.
                    Job toReplaceJob = cylinderJobsService.GetCylinderJob(currentCylinder.IDSystem,
                        currentCylinder.ID,
                        JobType.AuditTrail,
                        JobReason.SwitchAuditTrail,
                        idAuxElement: 0,
                        cylinderSide: side);

                    // Built from parameter.EnableAuditTrail and serialized into the new job's
                    // extra data.
                    JobExtraDataSwitchAuditTrail extraData = this.DetermineAuditTrailParameters(parameter.EnableAuditTrail);

                    // Deleting the old job, creating the new one and marking the cylinder as
                    // planned commit together. If any of these steps throws, Complete is never
                    // reached and the scope is rolled back when it is disposed.
                    using (TransactionScope transactionScope = DatabaseManager.GenerateTransactionScope())
                    {
                        // A null result means no earlier switch job exists for this side, so there
                        // is nothing to delete before the new job is created.
                        if (toReplaceJob != null)
                        {
                            cylinderJobsService.DeleteJob(toReplaceJob);
                        }

                        ServiceLocator.Current.GetService<IJobActions>().CreateCylinderJob(currentCylinder,
                            JobType.AuditTrail, JobReason.SwitchAuditTrail,
                            idAuxElement: 0,
                            cylinderSide: side,
                            extraData: extraData.Serialize());

                        // The planned status is set on the in-memory cylinder and persisted by the
                        // update inside the same scope.
                        currentCylinder.JobElementStatus = JobElementStatus.CylinderPlanned;
                        ServiceLocator.Current.GetService<ICylindersService>().UpdateCylinder(currentCylinder);

                        transactionScope.Complete();
                    }

                    // The log carries four CLIQ identifiers: group and UID for side A, plus
                    // safekeeping slots that hold the side B values.
                    int cliqGroup = currentCylinder.CLIQGroupA;
                    int cliqGroupSafeKeeping = 0;

                    int cliqUid = currentCylinder.CLIQUIDA;
                    int cliqUidSafeKeeping = 0;

                    // For side B the side A slots are zeroed and the B values are moved into the
                    // safekeeping slots. Example: an ME cylinder with CLIQGroupB 7 and CLIQUIDB 12
                    // logs group 0, safekeeping group 7, UID 0 and safekeeping UID 12.
                    if (side == LockchartAccessSide.B)
                    {
                        cliqGroup = 0;
                        cliqGroupSafeKeeping = currentCylinder.CLIQGroupB;

                        cliqUid = 0;
                        cliqUidSafeKeeping = currentCylinder.CLIQUIDB;
                    }

                    // The refresh request and the confirmation are sent only after the transaction
                    // has completed.
                    MessageManager.Send(new RefreshLockchartRequestMessage());
                    MessageDialogManager.ShowInformation(LanguageManager["Information_CylinderSwitchAuditTrailAdded"]);

                    LogManager.LogBusiness(new LogBusinessRequestCylinderSwitchAuditTrail(LogManager.GetCurrentUserInformation(),
                        ProgramContext.Current.System.CurrentSystem.SystemNumber,
                        "System_UserRequestedSwitchAuditTrailKey",
                        new LogBusinessCLIQEntityIDInformation(ServiceLocator.Current.GetService<IConfigurationService>().Configuration.AACode.ToLogBusiness(), ProgramContext.Current.System.CurrentSystem.SystemNumber, ElvoTor.CLIQ.CLIQObjects.FCode.FromCLIQAPIFCode(currentCylinder.CLIQFCode).ToLogBusiness(), cliqGroup, cliqGroupSafeKeeping, cliqUid, cliqUidSafeKeeping)));
                }
                else
                {
                    // One scope covers both sides, so all job replacements and the single cylinder
                    // update commit or roll back together. Each side is checked and handled on its
                    // own.
                    using (TransactionScope transactionScope = DatabaseManager.GenerateTransactionScope())
                    {
                        // Side A.
                        if (currentCylinder.ProgrammedModeA == CLIQAPIProgrammingMode.Functional)
                        {
                            // If side A fails its credential check, only side A is skipped; side B
                            // is still evaluated below. CheckCKeyAccess can show its popup
                            // separately for each side.
                            if (this.CheckCKeyAccess(
                                ProgramContext.Current.Authentication.AuthenticatedCKey,
                                currentCylinder,
                                LockchartAccessSide.A,
                                ignorepopup: false))
                            {
                                // Same lookup as in the single-side branch, limited to side A.
                                Job toReplaceJobA = cylinderJobsService.GetCylinderJob(currentCylinder.IDSystem,
                                    currentCylinder.ID,
                                    JobType.AuditTrail,
                                    JobReason.SwitchAuditTrail,
                                    idAuxElement: 0,
                                    cylinderSide: LockchartAccessSide.A);

                                // Side A takes the EnableAuditTrail flag from the dialog result,
                                // while side B below uses EnableAuditTrailB.
                                JobExtraDataSwitchAuditTrail extraDataA = this.DetermineAuditTrailParameters(parameter.EnableAuditTrail);

                                if (toReplaceJobA != null)
                                {
                                    cylinderJobsService.DeleteJob(toReplaceJobA);
                                }

                                ServiceLocator.Current.GetService<IJobActions>().CreateCylinderJob(currentCylinder,
                                    JobType.AuditTrail, JobReason.SwitchAuditTrail,
                                    idAuxElement: 0,
                                    cylinderSide: LockchartAccessSide.A,
                                    extraData: extraDataA.Serialize());

                                // Set on the in-memory cylinder only; the single UpdateCylinder
                                // call after both sides persists it.
                                currentCylinder.JobElementStatus = JobElementStatus.CylinderPlanned;

                                // The side A log entry fills the group and UID slots and leaves
                                // both safekeeping slots at 0.
                                LogManager.LogBusiness(new LogBusinessRequestCylinderSwitchAuditTrail(LogManager.GetCurrentUserInformation(),
                                    ProgramContext.Current.System.CurrentSystem.SystemNumber,
                                    "System_UserRequestedSwitchAuditTrailKey",
                                    new LogBusinessCLIQEntityIDInformation(ServiceLocator.Current.GetService<IConfigurationService>().Configuration.AACode.ToLogBusiness(), ProgramContext.Current.System.CurrentSystem.SystemNumber, ElvoTor.CLIQ.CLIQObjects.FCode.FromCLIQAPIFCode(currentCylinder.CLIQFCode).ToLogBusiness(), currentCylinder.CLIQGroupA, 0, currentCylinder.CLIQUIDA, 0)));
                            }
                        }

                        // Side B.
                        if (currentCylinder.ProgrammedModeB == CLIQAPIProgrammingMode.Functional)
                        {
                            // Evaluated regardless of what happened on side A, so an EE cylinder
                            // can end up with a job on side A, side B, both or neither.
                            if (this.CheckCKeyAccess(
                                ProgramContext.Current.Authentication.AuthenticatedCKey,
                                currentCylinder,
                                LockchartAccessSide.B,
                                ignorepopup: false))
                            {
                                // Same lookup as for side A, limited to side B.
                                Job toReplaceJobB = cylinderJobsService.GetCylinderJob(currentCylinder.IDSystem,
                                    currentCylinder.ID,
                                    JobType.AuditTrail,
                                    JobReason.SwitchAuditTrail,
                                    idAuxElement: 0,
                                    cylinderSide: LockchartAccessSide.B);

                                // EnableAuditTrailB is the dialog flag for the second side.
                                JobExtraDataSwitchAuditTrail extraDataB = this.DetermineAuditTrailParameters(parameter.EnableAuditTrailB);

                                if (toReplaceJobB != null)
                                {
                                    // Replaces the earlier side B job inside the shared scope, so
                                    // a rollback restores it.
                                    cylinderJobsService.DeleteJob(toReplaceJobB);
                                }

                                ServiceLocator.Current.GetService<IJobActions>().CreateCylinderJob(currentCylinder,
                                    JobType.AuditTrail, JobReason.SwitchAuditTrail,
                                    idAuxElement: 0,
                                    cylinderSide: LockchartAccessSide.B,
                                    extraData: extraDataB.Serialize());

                                // Marks the cylinder as planned in memory; the shared
                                // UpdateCylinder below persists it.
                                currentCylinder.JobElementStatus = JobElementStatus.CylinderPlanned;

                                // Uses the same slot layout as the single-side branch for side B:
                                // zeros in the group and UID slots, with the B values in the
                                // safekeeping slots.
                                LogManager.LogBusiness(new LogBusinessRequestCylinderSwitchAuditTrail(LogManager.GetCurrentUserInformation(),
                                    ProgramContext.Current.System.CurrentSystem.SystemNumber,
                                    "System_UserRequestedSwitchAuditTrailKey",
                                    new LogBusinessCLIQEntityIDInformation(ServiceLocator.Current.GetService<IConfigurationService>().Configuration.AACode.ToLogBusiness(), ProgramContext.Current.System.CurrentSystem.SystemNumber, ElvoTor.CLIQ.CLIQObjects.FCode.FromCLIQAPIFCode(currentCylinder.CLIQFCode).ToLogBusiness(), 0, currentCylinder.CLIQGroupB, 0, currentCylinder.CLIQUIDB)));
                            }
                        }

                        // Runs once after both sides have been handled, so any planned status set
                        // by either side is persisted in one write.
                        ServiceLocator.Current.GetService<ICylindersService>().UpdateCylinder(currentCylinder);

                        // Commits the deletions, new jobs and cylinder update for both sides
                        // together.
                        transactionScope.Complete();
                    }

                    // Sent once after the shared transaction, whichever sides received jobs.
                    MessageManager.Send(new RefreshLockchartRequestMessage());
                    MessageDialogManager.ShowInformation(LanguageManager["Information_CylinderSwitchAuditTrailAdded"]);
                }
            }
            catch (Exception exc)
            {
                // The exception is logged before the error dialog so the details are kept even
                // though the user only sees a generic message.
                LogManager.LogException(exc);
                MessageDialogManager.ShowError(LanguageManager["ErrorMessage_RequestSwitchAuditTrail"]);
            }
        }

        /// <summary>
        /// Show event logs card in Cylinders.
        /// </summary>
        /// <param name="cylinder">Cylinder.</param>
        public void ShowEventLogsCard(Cylinder cylinder)
        {
            // Hands the cylinder to the event logs view through ParameterManager before the dialog
            // opens.
            ParameterManager.AddParameter(new ShowEventLogsParameter(cylinder));
            var cardEventLogs = ViewManager.ShowViewDialog<ViewEventLogs>("Lbl_Events");
        }

        /// <summary>
        /// Mark cylinder as broken.
        /// </summary>
        /// <param name="cylinder">Cylinder.</param>
        public void MarkAsBroken(Cylinder cylinder)
        {
            // Exceptions from any step, including the database work, are logged and reported as a
            // generic error.
            try
            {
                // Any answer other than Yes, including closing the dialog, cancels before anything
                // is queried or changed.
                if (MessageDialogManager.ShowQuestion_No_Yes(LanguageManager["Question_SetCylinderAsBroken"]) != MessageDialogButtonType.Yes)
                {
                    return;
                }

                // A cylinder with pending jobs cannot be marked; the method stops with an
                // information message and changes nothing.
                var hasPendingJobsStatus = CylinderJobsService.AreTherePendingJobsForCylinder(
                    cylinder.IDSystem,
                    cylinder.ID);

                if (hasPendingJobsStatus)
                {
                    // Display error.
                    MessageDialogManager.ShowInformation(LanguageManager["Information_DeleteCylinderWithPendingJob"]);
                    return;
                }

                // Planned jobs do not block the change; the user decides below whether they are
                // removed.
                bool hasPlannedJobsStatus = CylinderJobsService.AreTherePlannedJobsForCylinder(
                    cylinder.IDSystem,
                    cylinder.ID);

                bool deletePlannedJobs = false;

                if (hasPlannedJobsStatus)
                {
                    // Yes removes the planned jobs, No keeps them and continues, and Cancel aborts
                    // before the notes dialog.
                    var answer = MessageDialogManager.ShowQuestion_No_Cancel_Yes(LanguageManager["Question_NewInventoryDeletePlannedJobs"]);

                    if (answer == MessageDialogButtonType.Yes)
                    {
                        deletePlannedJobs = true;
                    }

                    if (answer == MessageDialogButtonType.Cancel)
                    {
                        return;
                    }
                }

                // Get cylinder notes.
                var viewBrokenLostNotes = ViewManager.ShowViewDialog<ViewBrokenLostNotes>("BrokenLost_Title_Broken");

                // The notes parameter decides whether to proceed. If it is missing after the
                // dialog, the method returns and the status is left unchanged.
                if (!ParameterManager.ExistsParameter<BrokenLostNotesParameter>())
                {
                    return;
                }

                var parameter = ParameterManager.GetParameter<BrokenLostNotesParameter>();

                // Recording the status change, setting the status, updating the cylinder and the
                // optional job deletion all happen in one transaction.
                using (TransactionScope transaction = DatabaseManager.GenerateTransactionScope())
                {
                    // The status change is recorded with the local time and the user's notes
                    // before the cylinder's own status field is updated.
                    ServiceLocator.Current.GetService<IStatusChangedActions>().AddStatusChange(cylinder, System.DateTime.Now, CylinderStatus.Broken, parameter.Notes);

                    cylinder.Status = CylinderStatus.Broken;

                    // Update cylinder.
                    ServiceLocator.Current.GetService<ICylindersService>().UpdateCylinder(cylinder);

                    if (deletePlannedJobs)
                    {
                        // A failure while deleting planned jobs is logged and shown, but it is
                        // caught here. Complete therefore still runs and the broken status
                        // commits; whatever the failed deletion left in place stays.
                        try
                        {
                            ServiceLocator.Current.GetService<IJobActions>().DeletePlannedJobsForCylinder(cylinder);
                        }
                        catch (Exception exc)
                        {
                            LogManager.LogException(exc);
                            MessageDialogManager.ShowError(LanguageManager["ErrorMessage_UnableToRevokeCylinderTasks"]);
                        }
                    }

                    // Commits the status change; the event and logs below only run after a
                    // successful commit.
                    transaction.Complete();
                }


                // Generate life cycle event.
                ServiceLocator.Current.GetService<IEventActions>().GenerateCylinderStatusChangeEvent(
                    cylinder,
                    DateTime.Now,
                    ProgramContext.Current.Authentication.AuthenticatedCKey,
                    parameter.Notes);

                // Log cylinder status changed.
                if (new CylinderUtils().IsElectronic(cylinder))
                {
                    // Electronic cylinders are logged by their CLIQ identifiers, with both sides'
                    // groups and UIDs. The else branch logs mechanical cylinders by name and
                    // marking instead.
                    LogManager.LogBusiness(new LogBusinessSetCylinderAsBrokentMessage(LogManager.GetCurrentUserInformation(),
                        ProgramContext.Current.System.CurrentSystem.SystemNumber,
                        "System_CylinderSetAsBrokentKey",
                        Managers.Logs.Types.LogBusinessEntityType.Cylinder,
                        new LogBusinessCLIQEntityIDInformation(ServiceLocator.Current.GetService<IConfigurationService>().Configuration.AACode.ToLogBusiness(),
                        ProgramContext.Current.System.CurrentSystem.SystemNumber, CLIQ.CLIQObjects.FCode.FromCLIQAPIFCode(cylinder.CLIQFCode).ToLogBusiness(), cylinder.CLIQGroupA, cylinder.CLIQGroupB,
                        cylinder.CLIQUIDA, cylinder.CLIQUIDB)));
                }
                else
                {
                    LogManager.LogBusiness(new LogBusinessSetCylinderAsBrokentMessage(LogManager.GetCurrentUserInformation(),
                        ProgramContext.Current.System.CurrentSystem.SystemNumber,
                        "System_CylinderSetAsBrokentKey",
                        Managers.Logs.Types.LogBusinessEntityType.Cylinder,
                        new LogBusinessMechanicalEntityIDInformation(ProgramContext.Current.System.CurrentSystem.SystemNumber, cylinder.Name, cylinder.Marking)));
                }

                //Cylinder_MarkAsBrokenCompleted
                MessageDialogManager.ShowInformation(LanguageManager["Cylinder_MarkAsBrokenCompleted"]);
                // Other parts of the program are notified with the updated cylinder after the user
                // has seen the confirmation.
                MessageManager.Send(new CylinderUpdatedMessage(cylinder));
            }
            catch (Exception exc)
            {
                LogManager.LogException(exc);
                MessageDialogManager.ShowError(LanguageManager["ErrorMessage_CylinderMarkAsBroken"]);
            }
        }

        /// <summary>
        /// Mark cylinder as lost.
        /// </summary>
        /// <param name="cylinder">Cylinder.</param>
        public void MarkAsLost(Cylinder cylinder)
        {
            // Follows the same sequence as MarkAsBroken, but with the Lost status and the lost log
            // message.
            try
            {
                // Anything other than Yes aborts before any query or change.
                if (MessageDialogManager.ShowQuestion_No_Yes(LanguageManager["Question_SetCylinderAsLost"]) != MessageDialogButtonType.Yes)
                {
                    return;
                }

                // Pending jobs block the change completely, just as they do when marking a
                // cylinder as broken.
                var hasPendingJobsStatus = this.CylinderJobsService.AreTherePendingJobsForCylinder(
                    cylinder.IDSystem,
                    cylinder.ID);

                if (hasPendingJobsStatus)
                {
                    // Display error.
                    MessageDialogManager.ShowInformation(LanguageManager["Information_DeleteCylinderWithPendingJob"]);
                    return;
                }

                // Planned jobs only lead to a follow-up question and never block the change by
                // themselves.
                bool hasPlannedJobsStatus = this.CylinderJobsService.AreTherePlannedJobsForCylinder(
                    cylinder.IDSystem,
                    cylinder.ID);

                bool deletePlannedJobs = false;

                if (hasPlannedJobsStatus)
                {
                    // There are planned jobs for this cylinder
                    var answer = MessageDialogManager.ShowQuestion_No_Cancel_Yes(LanguageManager["Question_NewInventoryDeletePlannedJobs"]);

                    // Yes deletes the planned jobs, Cancel aborts, and No continues while keeping
                    // the planned jobs.
                    if (answer == MessageDialogButtonType.Yes)
                    {
                        deletePlannedJobs = true;
                    }

                    if (answer == MessageDialogButtonType.Cancel)
                    {
                        return;
                    }
                }

                // Get cylinder notes.
                var viewBrokenLostNotes = ViewManager.ShowViewDialog<ViewBrokenLostNotes>("BrokenLost_Title_Broken");

                // If no notes parameter exists after the dialog, the method returns without
                // writing anything.
                if (!ParameterManager.ExistsParameter<BrokenLostNotesParameter>())
                {
                    return;
                }

                var parameter = ParameterManager.GetParameter<BrokenLostNotesParameter>();

                // The status record, the status field, the cylinder update and the optional job
                // deletion commit together.
                using (TransactionScope transaction = DatabaseManager.GenerateTransactionScope())
                {
                    // Change cylinder status.
                    ServiceLocator.Current.GetService<IStatusChangedActions>().AddStatusChange(
                            cylinder,
                            System.DateTime.Now,
                            CylinderStatus.Lost,
                            parameter.Notes);

                    // Set after the status change record is written, then persisted by the update
                    // that follows.
                    cylinder.Status = CylinderStatus.Lost;

                    ServiceLocator.Current.GetService<ICylindersService>().UpdateCylinder(cylinder);

                    if (deletePlannedJobs)
                    {
                        try
                        {
                            // Errors here are caught, logged and shown, so they do not stop
                            // Complete; the lost status is committed even if the job deletion
                            // fails.
                            ServiceLocator.Current.GetService<IJobActions>().DeletePlannedJobsForCylinder(cylinder);
                        }
                        catch (Exception exc)
                        {
                            LogManager.LogException(exc);
                            MessageDialogManager.ShowError(LanguageManager["ErrorMessage_UnableToRevokeCylinderTasks"]);
                        }
                    }

                    // The event and the business log below only run once this commit has
                    // succeeded.
                    transaction.Complete();
                }

                // Generate life cycle event.
                ServiceLocator.Current.GetService<IEventActions>().GenerateCylinderStatusChangeEvent(
                    cylinder,
                    DateTime.Now,
                    ProgramContext.Current.Authentication.AuthenticatedCKey,
                    parameter.Notes);

                // Log cylinder status changed.
                if (new CylinderUtils().IsElectronic(cylinder))
                {
                    // Electronic cylinders are logged with their CLIQ group and UID values for
                    // both sides; mechanical cylinders are logged with their name and marking in
                    // the else branch.
                    LogManager.LogBusiness(new LogBusinessSetCylinderAsLostMessage(LogManager.GetCurrentUserInformation(),
                        ProgramContext.Current.System.CurrentSystem.SystemNumber,
                        "System_CylinderSetAsLostKey",
                        Managers.Logs.Types.LogBusinessEntityType.Cylinder,
                        new LogBusinessCLIQEntityIDInformation(ServiceLocator.Current.GetService<IConfigurationService>().Configuration.AACode.ToLogBusiness(),
                        ProgramContext.Current.System.CurrentSystem.SystemNumber, CLIQ.CLIQObjects.FCode.FromCLIQAPIFCode(cylinder.CLIQFCode).ToLogBusiness(), cylinder.CLIQGroupA, cylinder.CLIQGroupB,
                        cylinder.CLIQUIDA, cylinder.CLIQUIDB)));
                }
                else
                {
                    LogManager.LogBusiness(new LogBusinessSetCylinderAsLostMessage(LogManager.GetCurrentUserInformation(),
                        ProgramContext.Current.System.CurrentSystem.SystemNumber,
                        "System_CylinderSetAsLostKey",
                        Managers.Logs.Types.LogBusinessEntityType.Cylinder,
                        new LogBusinessMechanicalEntityIDInformation(ProgramContext.Current.System.CurrentSystem.SystemNumber, cylinder.Name, cylinder.Marking)));
                }

                //Cylinder_MarkAsLostCompleted
                MessageDialogManager.ShowInformation(LanguageManager["Cylinder_MarkAsLostCompleted"]);
                // The updated cylinder is broadcast after the confirmation, just as in
                // MarkAsBroken.
                MessageManager.Send(new CylinderUpdatedMessage(cylinder));
            }
            catch (Exception exc)
            {
                // The exception is logged before the message is shown, so its details are kept for
                // diagnosis.
                LogManager.LogException(exc);
                MessageDialogManager.ShowInformation(LanguageManager["ErrorMessage_CylinderMarkAsBroken"]);
            }
        }

        #endregion
    }
}
