using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Telerik.Windows.Data;
using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists;
using ElvoTor.Managers.License.Interfaces;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Cylinders;
using ElvoTor.Managers.Logs.LogBusinessMessages.Keys;
using ElvoTor.Managers.MessageDialogs.Interfaces;
using ElvoTor.Managers.MessageDialogs.Types;
using ElvoTor.Managers.Reports.Interfaces;
using ElvoTor.Messages.KeyLines;
using ElvoTor.Messages.Lockchart;
using ElvoTor.Messages.Notifications;
using ElvoTor.Parameters.KeyBrokenLost;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Jobs;
using ElvoTor.UIModel.PersonKeyCylinder;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Jobs.JobRemovers;
using ElvoTor.Utils.Keys;
using ElvoTor.Views.KeyBrokenLost;

namespace ElvoTor.Actions
{
    public partial class ElectronicKeyActions:ActionsBase, IElectronicKeyActions  {

        #region Private Properties


        #endregion

        #region Public Methods
        
        /// <summary>
        /// Marks a key as lost through a chain of dialogs. Each dialog reports its outcome through
        /// a parameter, and a missing parameter means the user backed out, which ends the flow with
        /// no change.
        /// </summary>
        public void MarkKeyAsLost(ElectronicKey electronicKey, String message = null)
        {
            try
            {
                ICLIQAPIActions iCLIQAPIActions = ServiceLocator.Current.GetService<ICLIQAPIActions>();

                //Check if key is inserted on electronic port
                Boolean keyInserted = iCLIQAPIActions.CheckIfElectronicKeyInserted(CLIQAPIPDPort.Key, electronicKey, true);

                if (keyInserted)
                {
                    //Key is inserted, so message to question key lost
                    message = string.IsNullOrEmpty(message)?LanguageManager["T_KEY_INSERTED_QUESTION_MARK_AS_LOST"]:message;
                }
                else
                {
                    //Key isn't inserted.
                    message = string.IsNullOrEmpty(message) ? LanguageManager["T_YOU_ARE_GOING_TO_MARK_THIS_KEY_AS_LOST_WANT_TO_CONTINUE"] : message;
                }

                var result = MessageDialogManager.ShowQuestion_No_Yes(message);

                if (result != MessageDialogButtonType.Yes)
                {
                    return;
                }

                //Authenticate key
                if (ServiceLocator.Current.GetService<IAuthenticationActions>().AuthenticateCurrentCKey(CLIQAPIPDPort.SystemKey) != CLIQAPICKeyAuthenticationResult.Authenticated)
                {
                    return;
                }

                var copyAccesses = false;
                var copyValidity = false;
                var copySchedule = false;
                var copyKeyHolder = false;
                var remoteKeyLost = false;
                var newInserted = false;
                var blockCylindersAmount = 0;
                var jobCarrier = JobCarrier.None;
                ElectronicKey newElectronicKey = null;

                var electronicKeyUtils = new ElectronicKeyUtils();

                // Replacement is only offered for a programmed key. For an unprogrammed key, no
                // replacement is chosen and every copy option stays false.
                if (electronicKeyUtils.IsProgrammed(electronicKey))
                {
                    result = MessageDialogManager.ShowQuestion_No_Yes(LanguageManager["T_WOULD_YOU_LIKE_TO_REPLACE_KEY"]);

                    if (result == MessageDialogButtonType.Yes)
                    {
                        remoteKeyLost = true;

                        //Setup parameter
                        ParameterManager.AddParameter(new SetupBrokenLostKeyListParameter(electronicKey, LanguageManager["T_SELECT_A_REPLACEMENT_KEY"], JobCarrier.CKey, 0));

                        //Show Select Replacement Key Dialog
                        ViewManager.ShowViewDialog<ViewSelectBrokenLostKeyList>(ViewIds.VKeyBrokenLostSelectKey);

                        //Check if user selected a replacement key
                        if (!ParameterManager.ExistsParameter<SelectedBrokenLostKeyParameter>())
                        {
                            //User didn't select a replacement key
                            return;
                        }

                        SelectedBrokenLostKeyParameter selectedBrokenLostKeyParameter = ParameterManager.GetParameter<SelectedBrokenLostKeyParameter>();

                        //Set new electronic key
                        newElectronicKey = selectedBrokenLostKeyParameter.ElectronicKey;

                        if (newElectronicKey == null)
                        {
                            //Not selected replacement key
                            return;
                        }

                        //Setup parameter
                        ParameterManager.AddParameter(new SetupBrokenLostOptionsParameter(electronicKey));

                        //Show Key Lost Options Dialog

                        ViewManager.ShowViewDialog<ViewSelectBrokenLostOptions>(ViewIds.VKeyBrokenLostOptions);

                        //Check if user continue with copy options
                        if (!ParameterManager.ExistsParameter<BrokenLostOptionsParameter>())
                        {
                            //User didn't continue with copy options
                            return;
                        }

                        BrokenLostOptionsParameter brokenLostOptionsParameter = ParameterManager.GetParameter<BrokenLostOptionsParameter>();

                        copyAccesses = brokenLostOptionsParameter.CopyAccesses;
                        copyValidity = brokenLostOptionsParameter.CopyValidity;
                        copySchedule = brokenLostOptionsParameter.CopySchedule;
                        copyKeyHolder = brokenLostOptionsParameter.CopyKeyHolder;

                    }

                    if (remoteKeyLost)
                    {
                        #region Remote Key Lost

                        //Ask the user to connect the new/replacement key
                        newInserted = iCLIQAPIActions.CheckIfElectronicKeyInserted(CLIQAPIPDPort.Key, newElectronicKey, true);

                        // No re-checks the port, Cancel aborts the whole flow, and any other
                        // answer leaves the loop and continues without a replacement read.
                        while (!newInserted)
                        {
                            //Key isn't inserted, question user for how to continue
                            result = MessageDialogManager.ShowInformation_No_Cancel_Yes(LanguageManager["T_PLEASE_INSERTED_NEW_KEY_INTO_SERVICE_PORT_SELECT_YES_TO_READ"]);

                            if (result == MessageDialogButtonType.Yes)
                            {
                                //Key is inserted, so try to read it
                                newInserted = iCLIQAPIActions.CheckIfElectronicKeyInserted(CLIQAPIPDPort.Key, newElectronicKey, false);

                                continue;
                            }

                            if (result == MessageDialogButtonType.Cancel)
                            {
                                //Key lost canceled
                                MessageDialogManager.ShowInformation(LanguageManager["T_KEY_LOST_CANCELED"]);

                                return;
                            }

                            //Continue
                            break;
                        }

                        if (newInserted)
                        {
                            //Read list sizes
                            var readResult = ServiceLocator.Current.GetService<ICLIQAPI>().Information.ReadKeyListSizes(CLIQAPIPDPort.Key);

                            // A null read result aborts through the catch below. The exception
                            // text is a language key.
                            if (readResult == null)
                            {
                                throw new Exception("T_UNABLE_TO_READ_LIST_SIZES");
                            }

                            //Check if new/replacement key list sizes are the same

                            if ((electronicKey.LOALMaxSize != readResult.LOALMaxSize) || (electronicKey.ScheduleMaxSize != readResult.ScheduleMaxSize) || (electronicKey.LOTMaxSize != readResult.LOTMaxSize))
                            {
                                //Update key list sizes

                                IElectronicKeysService iElectronicKeysService = ServiceLocator.Current.GetService<IElectronicKeysService>();

                                newElectronicKey.LOALMaxSize = readResult.LOALMaxSize;
                                newElectronicKey.ScheduleMaxSize = readResult.ScheduleMaxSize;
                                newElectronicKey.LOTMaxSize = readResult.LOTMaxSize;

                                iElectronicKeysService.UpdateElectronicKey(newElectronicKey);
                            }

                            // The LOT size read from the replacement key decides how many
                            // cylinders can be blocked through it. 0 makes the carrier dialog
                            // default to the system key.
                            blockCylindersAmount = readResult.LOTMaxSize;
                        }

                        #endregion
                    }
                }

                LostKeyBlockCylindersParameter lostKeyBlockCylindersParameter = null;

                //Check if key in lost is programmed
                if (electronicKeyUtils.IsProgrammed(electronicKey))
                {
                    //Key in lost is programmed, ask what block has the key

                    JobCarrier jobCarrierToSelect = (blockCylindersAmount > 0) ? JobCarrier.ElectronicKey : JobCarrier.CKey;

                    //Setup parameter
                    ParameterManager.AddParameter(new LostKeyBlockCylindersParameter(jobCarrierToSelect, blockCylindersAmount));

                    //Show Select Block Type Dialog
                    ViewManager.ShowViewDialog<ViewSelectBrokenLostKeyCarrierType>(ViewIds.VKeyBrokenLostSelectCarrierType);

                    if (!ParameterManager.ExistsParameter<LostKeyBlockCylindersParameter>())
                    {
                        return;
                    }

                    lostKeyBlockCylindersParameter = ParameterManager.GetParameter<LostKeyBlockCylindersParameter>();

                    jobCarrier = lostKeyBlockCylindersParameter.JobCarrier;
                }

                //Check if job carrier is electronic key
                if (jobCarrier == JobCarrier.ElectronicKey)
                {
                    ILOTJobsService iLOTJobsService = ServiceLocator.Current.GetService<ILOTJobsService>();

                    //Check if are there pending jobs regargind new key
                    if (iLOTJobsService.AreThereJobsForReplacementKey(newElectronicKey.IDSystem, newElectronicKey.ID))
                    {
                        result = MessageDialogManager.ShowQuestion_No_Yes(LanguageManager["T_NEW_KEY_LOT_IS_BUSY_WOULD_YOU_LIKE_CONTINUE"]);

                        if (result == MessageDialogButtonType.Yes)
                        {
                            //Remove all Pending jobs for key
                            ObservableCollection<Job> electronicKeyJobList = iLOTJobsService.GetPendingCylinderJobsByReplacementKey(electronicKey);

                            JobRemoverLOTJob jobRemoverLOTJob = new JobRemoverLOTJob();

                            for (int i = 0; i < electronicKeyJobList.Count; i++)
                            {
                                jobRemoverLOTJob.RemoveJob(electronicKeyJobList[i]);
                            }
                        }
                        else
                        {
                            return;
                        }
                    }
                }

                ReportMarkCylinderGroup reportMarkCylinderGroup = null;

                //Check if have to get cylinders list
                if ((lostKeyBlockCylindersParameter != null) && (jobCarrier != JobCarrier.None))
                {
                    //Setup parameter
                    ParameterManager.AddParameter(new SetupBrokenLostKeyListParameter(electronicKey, "", jobCarrier, blockCylindersAmount));

                    //Show cylinder list dialog
                    ViewManager.ShowViewDialog<ViewBrokenLostCylinderList>(ViewIds.VKeyBrokenLostCylindersList);

                    if (!ParameterManager.ExistsParameter<SelectedKeyLostCylinderListParameter>())
                    {
                        return;
                    }

                    reportMarkCylinderGroup = ParameterManager.GetParameter<SelectedKeyLostCylinderListParameter>();
                }

                // The notes dialog is always shown. Closing it without a result ends the flow
                // before any data is changed.
                ViewManager.ShowViewDialog<ViewBrokenLostNotes>(ViewIds.VKeyBrokenLostNotes);

                if (!ParameterManager.ExistsParameter<BrokenLostNotesParameter>())
                {
                    return;
                }

                BrokenLostNotesParameter brokenLostNotesParameter = ParameterManager.GetParameter<BrokenLostNotesParameter>();

                // Everything inside this callback runs under the progress view, so the dialogs
                // before it must have gathered every choice. Only the local-key block failure
                // returns early from inside the callback, and that return leaves the callback
                // only: the event, business log and finish message below still run.
                ProgressViewActions.ShowProgressView(ViewProgressTaskIDs.SetElectronicKeyAsLost, LanguageManager["T_MARKING_KEY_AS_LOST"], false, LanguageManager["T_UNABLE_TO_MARK_KEY_AS_LOST"], () =>
                {
                    IElectronicKeysService iElectronicKeysService = ServiceLocator.Current.GetService<IElectronicKeysService>();
                    ILOTCylindersService iLOTCylindersService = ServiceLocator.Current.GetService<ILOTCylindersService>();
                    ICylindersService iCylindersService = ServiceLocator.Current.GetService<ICylindersService>();
                    ILOTJobsService iLOTJobsService = ServiceLocator.Current.GetService<ILOTJobsService>();
                    IJobActions jobActions = ServiceLocator.Current.GetService<IJobActions>();
                    INotificationsService iNotificationsService = ServiceLocator.Current.GetService<INotificationsService>();

                    bool keyReplaced = false;

                    // The key counts as replaced only when the replacement key was actually read
                    // at the port. Choosing a replacement but then skipping the insert prompt with
                    // No leaves keyReplaced false, so no marked cylinder is copied or blocked.
                    if (newInserted)
                    {
                        keyReplaced = true;
                    }

                    // Builds a lock from a fixed descriptor only to get its first sector. That
                    // sector is the lookup value for the placeholder cylinder sector key that
                    // pending jobs of the lost key are repointed to.
                    Lock tagLock = new Lock();
                    tagLock.FromString("TA000-40010-00-0-00");
                    CylinderSectorKey cylinderSectorKeyPermanent = new CylinderSectorKey { CylinderSector = tagLock.Sectors[0] };

                    // Looks up the placeholder sector key for CLIQ year 0. If it is missing, it is
                    // inserted and read back so that oldKey carries the ID assigned on insert,
                    // which the job update below needs.
                    CylinderSectorKey oldKey = iCylindersService.GetCylinderSectorKeyByCylinderSectorAndCLIQYear(cylinderSectorKeyPermanent, 0);

                    if (oldKey == null)
                    {
                        oldKey = new CylinderSectorKey { CylinderSector = tagLock.Sectors[0] };

                        iCylindersService.InsertCylinderSectorKey(oldKey);

                        oldKey = iCylindersService.GetCylinderSectorKeyByCylinderSectorAndCLIQYear(cylinderSectorKeyPermanent, 0);
                    }

                    // Only jobs still pending are repointed to the placeholder key. Jobs in any
                    // other status keep their old key reference.
                    foreach (var jobs in electronicKey.BLEJobCollection)
                    {
                        if (jobs.IDJobStatus == (int)JobStatus.Pending)
                        {
                            jobs.IDKeyOldClosingMechanicNew = oldKey.ID;
                            jobs.TagSectorOldClosingMechanicNew = oldKey.CylinderSector.Raw;

                            // The cast to Job means UpdateJob receives each BLE job as a Job, so
                            // only entries that are Job instances get through.
                            iLOTJobsService.UpdateJob((Job)jobs);
                        }
                    }

                    #region Case 1: What to do with mark cylinders

                    //Check what user selected to do when key is replaced
                    if (keyReplaced && (reportMarkCylinderGroup != null))
                    {
                        //Get mark cylinders
                        ReportMarkCylinder reportMarkCylinder = reportMarkCylinderGroup.FirstOrDefault();

                        // Walks the selected group with NextOf instead of foreach. The loop ends
                        // when NextOf returns null after the last entry, and an empty group never
                        // enters the loop.
                        while (reportMarkCylinder != null)
                        {
                            // A selected entry whose cylinder can no longer be found by IDLOC and
                            // serial number is skipped without any change.
                            Cylinder tagCylinder = iCylindersService.GetCylinderByIDLOCAndSerialNumber(reportMarkCylinder.IDLOC, reportMarkCylinder.SerialNumber);

                            if (tagCylinder != null)
                            {
                                if (tagCylinder.UsedOriginal == new byte[] { 0, 0, 0, 0, 0, 0 })
                                {
                                    #region Cylinder Is Block

                                    //Cylinder is block

                                    if (tagCylinder.IDSpecialType == (int)CylinderSpecialType.MarkTag)
                                    {
                                        #region Copy Mark cylinder if necessary

                                        // Copies of a cylinder are inserted with ID 0 so that
                                        // storage assigns a new ID. The UID is taken from
                                        // GenerateNextUID so the copy never reuses the original's
                                        // UID.
                                        if (copyAccesses)
                                        {
                                            //Make a copy of the cylinder

                                            Cylinder copyCylinder = new Cylinder();

                                            copyCylinder.FromCylinder(tagCylinder);
                                            copyCylinder.ID = 0;
                                            copyCylinder.UID = iLOTCylindersService.GenerateNextUID(tagCylinder);

                                            iCylindersService.InsertCylinder(copyCylinder);

                                            // When the replacement key has no LOT list (LOTMaxSize
                                            // 0), the copied mark cylinder is inserted without any
                                            // encode job for it.
                                            if (newElectronicKey.LOTMaxSize > 0)
                                            {
                                                //Update the mark cylinder and put it in llaves autorizadas
                                                var jobSKL = new JobSKL();
                                                ServiceLocator.Current.GetService<ILOTMarkCylindersService>().HandleMarkCylinderAuthorized(copyCylinder);

                                                //Create new job

                                                //job Encode
                                                Job jobEncode = new Job();

                                                // ID de job No1
                                                int? idJobNo = iLOTJobsService.GetLastIDJobNo();
                                                // Job numbers continue from the highest stored one:
                                                // a last number of 41 gives 42, and no jobs at all
                                                // gives 1. The number is read again right before
                                                // each job is built, so several jobs created in one
                                                // run each get the next value.
                                                int intIDJobNo = idJobNo != null ? (int)idJobNo + 1 : 1;

                                                jobEncode.InitializeNew(CLIQAPI.CLIQAPIJobType.Encode, CLIQAPI.CLIQAPICarrier.Cylinder);
                                                jobEncode.IDJobNo = intIDJobNo;  // ID de job No1

                                                jobEncode.IDLOC = (int)copyCylinder.IDLOC;
                                                jobEncode.SerialNumber = (int)copyCylinder.SerialNumber;
                                                jobEncode.IDSpecialProgrammingType = (int)CylinderSpecialProgrammingType.Key;
                                                jobEncode.Name = newElectronicKey.Name;
                                                jobEncode.Origin = newElectronicKey.IDSystem + " " + newElectronicKey.Marking;
                                                jobEncode.IDUserPerson = (int)BrokenLostOptionsParameter.IDPersonType;
                                                // The universal number is copied to the job unless
                                                // the person type is NotAssigned and the number is
                                                // the text "0". A non-short-circuit & is used, so
                                                // both operands are always evaluated.
                                                if ((BrokenLostOptionsParameter.IDPersonType == PersonType.NotAssigned) & (BrokenLostOptionsParameter.UniversalNumber == "0"))
                                                {
                                                }
                                                else
                                                {
                                                    jobEncode.UniversalNumber = BrokenLostOptionsParameter.UniversalNumber;
                                                }
                                                jobEncode.AddSegments(newElectronicKey.LOTJobMinutes);
                                                jobEncode.EnableLockchart();

                                                //job SKL 処理
                                                Lock jobSKLLock = new Lock();
                                                jobSKLLock.Sectors = copyCylinder.Sectors;
                                                jobSKLLock.Accessing = copyCylinder.Accessing;
                                                // The encode job is passed through SKL
                                                // pre-processing with a lock built from the copy's
                                                // sectors and accessing data. It is the job this
                                                // call returns that gets stored, not jobEncode
                                                // itself.
                                                Job jobEncWithSKL = jobSKL.JobPreProcessSKL(0, jobSKLLock, null, jobEncode);
                                                iLOTJobsService.InsertJob(jobEncWithSKL);
                                            }
                                        }

                                        //Remove the mark cylinder
                                        int markJobCount = iLOTJobsService.GetCylinderJobListByIDLOCSerial(tagCylinder.IDLOC, tagCylinder.SerialNumber).Count;

                                        if (markJobCount > 0)
                                        {
                                            //Make it inoperative
                                            tagCylinder.IDMemoryType = (int)CylinderMHType.BlankMH100;

                                            iCylindersService.UpdateCylinder(tagCylinder);
                                        }
                                        else
                                        {
                                            //Remove the cylinder
                                            iCylindersService.RemoveCylinder(tagCylinder);
                                        }

                                        #endregion
                                    }
                                    else
                                    {
                                        #region Copy Cylinder if necessary

                                        if (copyAccesses)
                                        {
                                            //Make a copy of the cylinder
                                            var copyCylinder = new Cylinder();

                                            copyCylinder.FromCylinder(tagCylinder);

                                            copyCylinder.ID = 0;
                                            copyCylinder.UID = iLOTCylindersService.GenerateNextUID(tagCylinder);

                                            iCylindersService.InsertCylinder(copyCylinder);

                                            //Encode copy
                                            Job jobEncode = new Job();

                                            // ID de job No2
                                            int? idJobNo = iLOTJobsService.GetLastIDJobNo();
                                            int intIDJobNo = idJobNo != null ? (int)idJobNo + 1 : 1;

                                            jobEncode.InitializeNew(CLIQAPI.CLIQAPIJobType.Encode, CLIQAPI.CLIQAPICarrier.Cylinder);
                                            jobEncode.IDJobNo = intIDJobNo;   // ID de job No2

                                            jobEncode.IDLOC = (int)copyCylinder.IDLOC;
                                            jobEncode.SerialNumber = (int)copyCylinder.SerialNumber;
                                            jobEncode.IDSpecialProgrammingType = (int)CylinderSpecialProgrammingType.Key;
                                            jobEncode.Name = newElectronicKey.Name;
                                            jobEncode.Origin = newElectronicKey.IDSystem + " " + newElectronicKey.Marking;

                                            jobEncode.IDUserPerson = (int)BrokenLostOptionsParameter.IDPersonType;
                                            if ((BrokenLostOptionsParameter.IDPersonType == PersonType.NotAssigned) & (BrokenLostOptionsParameter.UniversalNumber == "0"))
                                            {
                                            }
                                            else
                                            {
                                                jobEncode.UniversalNumber = BrokenLostOptionsParameter.UniversalNumber;
                                            }

                                            iLOTJobsService.InsertJob(jobEncode);
                                        }

                                        //Update tagged Job status
                                        List<Job> cylinderJobList = null;

                                        ObservableCollection<Job> cylinderJobCollection = iLOTJobsService.GetCylinderJobListByIDLOCSerial(tagCylinder.IDLOC, tagCylinder.SerialNumber);

                                        cylinderJobList = new List<Job>(cylinderJobCollection);

                                        // Both branches set the blank memory type and update the
                                        // cylinder, so a cylinder with jobs and one without end in
                                        // the same state here.
                                        if (cylinderJobList.Count == 0)
                                        {
                                            //Don't have any emergency job
                                            //mark cylinder

                                            tagCylinder.IDMemoryType = (int)CylinderMHType.BlankMH100;

                                            iCylindersService.UpdateCylinder(tagCylinder);
                                        }
                                        else
                                        {
                                            //Have cylinder emergency job

                                            //mark cylinder

                                            tagCylinder.IDMemoryType = (int)CylinderMHType.BlankMH100;

                                            iCylindersService.UpdateCylinder(tagCylinder);
                                        }

                                        #endregion
                                    }


                                    #endregion
                                }
                                else
                                {
                                    #region Cylinder isn't block

                                    //Cylinder isn't block

                                    if ((tagCylinder.IDSpecialType == (int)CylinderSpecialType.MarkTag) || (tagCylinder.IDSpecialType == (int)CylinderSpecialType.AdditionalAccess) || (tagCylinder.IDSpecialType == (int)CylinderSpecialType.EmergencyAccess))
                                    {
                                        #region Copy Mark cylinder if necessary

                                        if (copyAccesses)
                                        {
                                            Cylinder copyCylinder = new Cylinder();
                                            copyCylinder.FromCylinder(tagCylinder);
                                            copyCylinder.ID = 0;
                                            copyCylinder.UID = iLOTCylindersService.GenerateNextUID(tagCylinder);

                                            iCylindersService.InsertCylinder(copyCylinder);

                                            if (newElectronicKey.LOTMaxSize > 0)
                                            {
                                                ILOTMarkCylindersService markCylindersService = ServiceLocator.Current.GetService<ILOTMarkCylindersService>();
                                                IPersonsService iPersonsService = ServiceLocator.Current.GetService<IPersonsService>();

                                                markCylindersService.HandleMarkCylinderAuthorized(copyCylinder);

                                                // KeyIsLost from the notes dialog chooses between a
                                                // key-lost job on the copy and an open job on it. In
                                                // both cases a mark tag for which no SKL job has
                                                // been sent gets a fresh automatic encode instead.
                                                if (brokenLostNotesParameter.KeyIsLost)
                                                {
                                                    //KeyLost

                                                    if (reportMarkCylinder.IDSpecialType == (int)CylinderSpecialType.MarkTag && (iLOTJobsService.GetSentJobsByCylinder(tagCylinder, JobType.SKL) == null))
                                                    {
                                                        // The person is looked up by the copy's
                                                        // IDUserPerson, which the copy inherited from the
                                                        // original cylinder, and that person's universal
                                                        // number is used.
                                                        Person person = iPersonsService.GetPersonByID(copyCylinder.IDUserPerson);

                                                        //Mark に対して SKL発行済でない場合：キーラブタグ　新規処理（例：キーが２本あって1本なくした場合とか）
                                                        CreateAutomaticJob.CreateEncode(copyCylinder, newElectronicKey.ID, newElectronicKey.IDSystem, newElectronicKey.Marking, (PersonType)copyCylinder.IDUserPerson, person.UniversalNumber);

                                                    }
                                                    else
                                                    {
                                                        //Create new job
                                                        //keyLostJob

                                                        Job keyLostJob = new Job();

                                                        // ID de job No3
                                                        int? idJobNo = iLOTJobsService.GetLastIDJobNo();
                                                        int intIDJobNo = idJobNo != null ? (int)idJobNo + 1 : 1;

                                                        keyLostJob.InitializeNew(CLIQAPI.CLIQAPIJobType.KeyLost, CLIQAPI.CLIQAPICarrier.Cylinder);

                                                        //keyLost_JobSKL処理
                                                        Lock keyLostJobLock = new Lock();
                                                        keyLostJobLock.Sectors = copyCylinder.Sectors;
                                                        keyLostJobLock.Accessing = copyCylinder.Accessing;

                                                        keyLostJob.IDJobNo = intIDJobNo; // ID de job No3
                                                        keyLostJob.IDLOC = (int)copyCylinder.IDLOC;
                                                        keyLostJob.SerialNumber = (int)copyCylinder.SerialNumber;
                                                        keyLostJob.Name = newElectronicKey.Name;
                                                        keyLostJob.Origin = newElectronicKey.IDSystem + " " + newElectronicKey.Marking;
                                                        // The key holder fields go onto the job only when
                                                        // the user chose to copy the key holder. Otherwise
                                                        // they stay at whatever InitializeNew set.
                                                        if (copyKeyHolder)
                                                        {
                                                            keyLostJob.IDUserPerson = (int)BrokenLostOptionsParameter.IDPersonType;
                                                            if ((BrokenLostOptionsParameter.IDPersonType == PersonType.NotAssigned) & (BrokenLostOptionsParameter.UniversalNumber == "0"))
                                                            {
                                                            }
                                                            else
                                                            {
                                                                keyLostJob.UniversalNumber = BrokenLostOptionsParameter.UniversalNumber;
                                                            }
                                                        }

                                                        // The key-lost job is handed to the job actions
                                                        // first. Without a remote licence, the same job
                                                        // object is then completed locally and stored as
                                                        // done.
                                                        ServiceLocator.Current.GetService<IJobActions>().CreateKeyLostJob(keyLostJob, keyLostJobLock, newElectronicKey);

                                                        //No keyEncode | Don't Process possible if remote license
                                                        if (!ServiceLocator.Current.GetService<ICLIQLicenseManager>().IsRemoteLicensed())
                                                        {
                                                            Key974 keys = new Key974();
                                                            Key974.ClosingData datas = new Key974.ClosingData { Sector = 0, MasterKeyIndex = 0, Data = null };

                                                            keyLostJobLock.SetKeys(keys, datas);
                                                            keyLostJobLock.WriteLock(new KeySectorCode());

                                                            keyLostJob.IDCLIQLockStatus = (int)CLIQAPILockStatus.AccessesCollected;
                                                            keyLostJob.IDJobStatus = (int)JobStatus.Done;
                                                            keyLostJob.Progress = 100;
                                                            keyLostJob.LogChanges();
                                                            iLOTJobsService.InsertJob(keyLostJob);
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    if (reportMarkCylinder.IDSpecialType == (int)CylinderSpecialType.MarkTag && (iLOTJobsService.GetSentJobsByCylinder(tagCylinder, JobType.SKL) == null))
                                                    {
                                                        Person person = iPersonsService.GetPersonByID(copyCylinder.IDUserPerson);

                                                        //Mark に対して SKL発行済でない場合：キーラブタグ　新規処理（例：キーが２本あって1本なくした場合とか）
                                                        CreateAutomaticJob.CreateEncode(copyCylinder, newElectronicKey.ID, newElectronicKey.IDSystem, newElectronicKey.Marking, (PersonType)copyCylinder.IDUserPerson, person.UniversalNumber);

                                                    }
                                                    else
                                                    {
                                                        //Create new job

                                                        Job OpenModifyJob = new Job();

                                                        // ID de job No4
                                                        int? idJobNo = iLOTJobsService.GetLastIDJobNo();
                                                        int intIDJobNo = idJobNo != null ? (int)idJobNo + 1 : 1;

                                                        OpenModifyJob.InitializeNew(CLIQAPI.CLIQAPIJobType.Open, CLIQAPI.CLIQAPICarrier.Cylinder);

                                                       
                                                        OpenModifyJob.IDJobNo = intIDJobNo;    // ID de job No4
                                                        OpenModifyJob.IDLOC = (int)copyCylinder.IDLOC;
                                                        OpenModifyJob.SerialNumber = (int)copyCylinder.SerialNumber;
                                                        OpenModifyJob.Name = newElectronicKey.Name;
                                                        OpenModifyJob.Origin = newElectronicKey.IDSystem + " " + newElectronicKey.Marking;
                                                        if (copyKeyHolder)
                                                        {
                                                            OpenModifyJob.IDUserPerson = (int)BrokenLostOptionsParameter.IDPersonType;
                                                            if ((BrokenLostOptionsParameter.IDPersonType == PersonType.NotAssigned) & (BrokenLostOptionsParameter.UniversalNumber == "0"))
                                                            {
                                                            }
                                                            else
                                                            {
                                                                OpenModifyJob.UniversalNumber = BrokenLostOptionsParameter.UniversalNumber;
                                                            }
                                                        }

                                                        // The open job is given one segment before the
                                                        // lockchart is enabled, and its changes are logged
                                                        // before insertion.
                                                        OpenModifyJob.AddSegments(1);
                                                        OpenModifyJob.EnableLockchart();
                                                        OpenModifyJob.LogChanges();

                                                        iLOTJobsService.InsertJob(OpenModifyJob);
                                                    }



                                                }
                                            }
                                        }

                                        //Remove the mark cylinder
                                        int markJobCount = iLOTJobsService.GetCylinderJobListByIDLOCSerial(tagCylinder.IDLOC, tagCylinder.SerialNumber).Count();

                                        if (markJobCount > 0)
                                        {
                                            //Make it inoperative
                                            tagCylinder.IDMemoryType = (int)CylinderMHType.BlankMH100;

                                            iCylindersService.UpdateCylinder(tagCylinder);
                                        }
                                        else
                                        {
                                            //Remove the cylinder
                                            iCylindersService.RemoveCylinder(tagCylinder);
                                        }

                                        #endregion
                                    }
                                    else
                                    {
                                        #region Copy Cylinder if necessary

                                        if (copyAccesses)
                                        {
                                            //Make a copy of the cylinder
                                            Cylinder copyCylinder = new Cylinder();
                                            copyCylinder.FromCylinder(tagCylinder);
                                            copyCylinder.ID = 0;
                                            copyCylinder.UID = iLOTCylindersService.GenerateNextUID(tagCylinder);

                                            #region Copy Accessing Table

                                            // Copying a plain cylinder also copies its accessing
                                            // table. Entries are re-encrypted per slot under the
                                            // copy's UID and stored as access entities.
                                            IAccessingService iAccessingService = ServiceLocator.Current.GetService<IAccessingService>();

                                            Lock tagLockCopy = new Lock();
                                            tagLockCopy.FromString(tagCylinder.UsedOriginal);

                                            Lock tagLockCopyNew = new Lock();
                                            tagLockCopyNew.FromString(copyCylinder.UsedOriginal);

                                            var accessEntityBatch = new AccessEntityBatch
                                            {
                                                CylinderUID = copyCylinder.UID,
                                            };

                                            // Sector 1 holds the accessing data for ordinary
                                            // cylinders; special tags use sector 0. The same index
                                            // is used for the original lock and for the copy's
                                            // lock.
                                            int cylinderSector = 1;

                                            if (tagCylinder.IDSpecialType == (int)CylinderSpecialType.SpecialTag)
                                            {
                                                cylinderSector = 0;
                                            }

                                            // The accessing table is split into one hex token per
                                            // slot, so the token count sets how many slots are
                                            // processed and the size of encryptData.
                                            var accessHexString = tagLockCopy.Accessing.ToHexString().Split().ToList();
                                            accessEntityBatch.TagSector = tagLockCopy.Sectors[cylinderSector].Raw;

                                            byte[] encryptData = new byte[accessHexString.Count];

                                            KeyECB keys = new KeyECB();
                                            Accessing ecbAccessing = new Accessing();
                                            ECBGenerator ebtGenerator = new ECBGenerator();

                                            for (int i = 0; i < accessHexString.Count; i++)
                                            {
                                                // A slot with no stored key data is marked 0xff in
                                                // encryptData and gets no access entity. The loop
                                                // still moves on to the next slot.
                                                var data = iAccessingService.GetNextAccessKeyData(tagCylinder.UID, i, tagLockCopy.Sectors[cylinderSector]);

                                                if (data == null)
                                                {
                                                    encryptData[i] = 0xff;
                                                }
                                                else
                                                {
                                                    keys.EncryptionKey = data.EncryptionKey;
                                                    keys.AuthorisationKey = data.AuthorisationKey;

                                                    // Each token is parsed as base-16, so "A5" becomes
                                                    // the byte 165, which feeds the characteristic word
                                                    // for the EBatt calculation.
                                                    var accessing = Convert.ToByte(accessHexString[i], 16);
                                                    ecbAccessing.FromByte(accessing);
                                                    Log.Information("Accessing:0b{0:B}", ecbAccessing.ToByte());

                                                    //Create Ebatt
                                                    ebtGenerator.CharacteristicWord = ecbAccessing;
                                                    ebtGenerator.Keys = keys;
                                                    ebtGenerator.CalculateEBatt();
                                                    // These batch fields are overwritten on every slot
                                                    // that has data, so the batch ends up holding the
                                                    // values of the last such slot.
                                                    accessEntityBatch.FCode = tagLockCopy.FCode.ToString();
                                                    accessEntityBatch.Iym_dast = data.Iym_dast;
                                                    accessEntityBatch.CKIymBaseDay = data.CKIymBaseDay;

                                                    Log.Information("TagSector:{0}, iym_dast:{1}, CKIymBaseDay:{2}, Base:{3}, CREATE UniversalNumber:{4}, AdmNumber:{5}, PersonType:{6}", tagLockCopy.Sectors[cylinderSector].Raw, data.Iym_dast, data.CKIymBaseDay, data.Knride, data.StffNumForUl, data.AdmNumForUl, data.PersonTypeForUl);
                                                    Log.Information("===CopyKeyTag to cylinder===");
                                                    Log.Information("bEBatt:0x{0}", ebtGenerator.EBatt.ToHexString());
                                                    Log.Information("copyCylinder.UID:{0}, TagSector:{1}, Nr:{2}", copyCylinder.UID, tagLockCopy.Sectors[cylinderSector].Raw, i);

                                                    AccessEntity accessEntity = new AccessEntity
                                                    {
                                                        CylID = tagCylinder.FCode + tagCylinder.SerialNumber.ToString(),
                                                        CylinderUID = copyCylinder.UID,
                                                        TagSector = tagLockCopyNew.Sectors[cylinderSector].Raw,
                                                        Nr = i,
                                                        Both = data.Both,
                                                        Grp = data.Grp,
                                                        Acs = data.Acs,
                                                        Sys = data.Sys,
                                                        Zeit = data.Zeit,
                                                        Iym = data.Iym,
                                                        CKIymBaseDay = data.CKIymBaseDay,
                                                        AdmNumForUl = data.AdmNumForUl,
                                                        StffNumForUl = data.StffNumForUl,
                                                        ChrgeStffForUl = data.ChrgeStffForUl,
                                                        PmisNumForUl = data.PmisNumForUl,
                                                        LendTgtException = data.LendTgtException,
                                                        SttTm = data.SttTm,
                                                        Status = data.Status,
                                                        LendExceptAuth = data.LendExceptAuth,
                                                        HandoutNum = data.HandoutNum,
                                                        PersonTypeForUl = data.PersonTypeForUl,
                                                        EndDtForUl = data.EndDtForUl,
                                                        EBatt = ebtGenerator.EBatt.ToHexString()
                                                    };
                                                    iAccessingService.InsertAccessEntity(accessEntity);
                                                }
                                            }

                                            #endregion
                                            // The copy is inserted only after its access entities,
                                            // which already refer to copyCylinder.UID. That UID
                                            // was set before insertion, so the references match.
                                            iCylindersService.InsertCylinder(copyCylinder);

                                            //Encode copy
                                            Job jobEncode = new Job();

                                            // ID de job No5
                                            int? idJobNo = iLOTJobsService.GetLastIDJobNo();
                                            int intIDJobNo = idJobNo != null ? (int)idJobNo + 1 : 1;

                                            jobEncode.InitializeNew(CLIQAPI.CLIQAPIJobType.Encode, CLIQAPI.CLIQAPICarrier.Cylinder);

                                            jobEncode.IDJobNo = intIDJobNo;     // ID de job No5
                                            jobEncode.IDLOC = (int)copyCylinder.IDLOC;
                                            jobEncode.SerialNumber = (int)copyCylinder.SerialNumber;
                                            jobEncode.Name = newElectronicKey.Name;
                                            jobEncode.Origin = newElectronicKey.IDSystem + " " + newElectronicKey.Marking;
                                            // For plain cylinders the key holder is applied only
                                            // with copyKeyHolder. The block-cylinder paths above
                                            // apply it whether or not it was chosen.
                                            if (copyKeyHolder)
                                            {
                                                jobEncode.IDUserPerson = (int)BrokenLostOptionsParameter.IDPersonType;

                                                if ((BrokenLostOptionsParameter.IDPersonType == PersonType.NotAssigned) & (BrokenLostOptionsParameter.UniversalNumber == "0"))
                                                {
                                                }
                                                else
                                                {
                                                    jobEncode.UniversalNumber = BrokenLostOptionsParameter.UniversalNumber;
                                                }
                                            }

                                            iLOTJobsService.InsertJob(jobEncode);
                                        }

                                        //Update tagged Job status
                                        List<Job> cylinderJobList = null;

                                        ObservableCollection<Job> cylinderJobCollection = iLOTJobsService.GetCylinderJobListByIDLOCSerial(tagCylinder.IDLOC, tagCylinder.SerialNumber);

                                        cylinderJobList = new List<Job>(cylinderJobCollection);

                                        if (cylinderJobList.Count == 0)
                                        {
                                            //Don't have any emergency job

                                            tagCylinder.IDMemoryType = (int)CylinderMHType.BlankMH100;
                                            iCylindersService.UpdateCylinder(tagCylinder);
                                        }
                                        else
                                        {
                                            //Have cylinder emergency job
                                            tagCylinder.IDMemoryType = (int)CylinderMHType.BlankMH100;
                                            iCylindersService.UpdateCylinder(tagCylinder);
                                        }

                                        #endregion
                                    }


                                    #endregion
                                }
                            }

                            // NextOf is called even when tagCylinder was null, so a missing
                            // cylinder does not stop the walk.
                            reportMarkCylinder = reportMarkCylinderGroup.NextOf(reportMarkCylinder);
                        }
                    }

                    #endregion

                    #region Case 2: Block electronic key if list is required by lost key notes

                    // Case 2 runs only when the notes dialog selected BrokenLost. The three
                    // replacement jobs are sized from the lost key's own list sizes.
                    if (brokenLostNotesParameter.SelectedItem == BrokenLostNoteSelectedItem.BrokenLost)
                    {
                        //Create LOTCD replacement job
                        JobCylinderLOT jobLOTReplacement = new JobCylinderLOT();
                        jobLOTReplacement.IDLOTJobSubType = (int)JobCylinderLOTSubType.LOTReplacement;
                        jobLOTReplacement.IDSpecialProgrammingType = (int)CylinderSpecialProgrammingType.Key;
                        jobLOTReplacement.Size = electronicKey.LOTMaxSize;

                        //Create LOALCD replacement job
                        JobCylinderLOT jobLOALReplacement = new JobCylinderLOT();
                        jobLOALReplacement.IDLOTJobSubType = (int)JobCylinderLOTSubType.LOALReplacement;
                        jobLOALReplacement.IDSpecialProgrammingType = (int)CylinderSpecialProgrammingType.AuthorizedKey;
                        jobLOALReplacement.Size = electronicKey.LOALMaxSize;

                        //Create ScheduleCD replacement job
                        JobCylinderLOT jobAcceptedKeysReplacement = new JobCylinderLOT();
                        jobAcceptedKeysReplacement.IDLOTJobSubType = (int)JobCylinderLOTSubType.AcceptedKeysReplacement;
                        jobAcceptedKeysReplacement.IDSpecialProgrammingType = (int)CylinderSpecialProgrammingType.Schedule;
                        jobAcceptedKeysReplacement.Size = electronicKey.ScheduleMaxSize;

                        // CKey blocks the lost key at the local key port through a command
                        // controller. Any other carrier goes through a job controller, using the
                        // local image client for ElectronicKeyImage and the local client
                        // otherwise.
                        if (!jobCarrier.Equals(JobCarrier.CKey))
                        {
                            //Check if have to block electronic key
                            if ((electronicKey.LOALMaxSize > 0) || (electronicKey.ScheduleMaxSize > 0) || (electronicKey.LOTMaxSize > 0))
                            {
                                //Have to block electronic key
                                JobController jobController = new JobController();
                                jobController.Initialize(jobCarrier.Equals(JobCarrier.ElectronicKeyImage) ? CommunicationController.CommunicationControllerClient.LocalImage : CommunicationController.CommunicationControllerClient.Local, CLIQAPICarrier.ElectronicKey, 0);
                                // Jobs are added in the order accepted keys, LOAL, LOT. The local
                                // path passes the same order.
                                jobController.AddJob(jobAcceptedKeysReplacement);
                                jobController.AddJob(jobLOALReplacement);
                                jobController.AddJob(jobLOTReplacement);
                                jobController.JobProgressedHandler += new JobProgressedHandler(jobController_JobProgressedHandler);

                                //Block electronic key
                                Boolean blockKeyResult = jobController.Execute();

                                //Check if block key is successful
                                if (blockKeyResult)
                                {
                                    //Block key successful
                                    Key firstKey = (Key)jobController.CarrierBlockStatus[0].Cylinders[0];
                                    // The block status is read as two key slots: slot 1 being
                                    // programmed sets HasMultipleStorageKeys, and slot 0 being
                                    // programmed triggers the lost copy. Fewer than two slots
                                    // would throw here.
                                    Key secondKey = (Key)jobController.CarrierBlockStatus[0].Cylinders[1];

                                    electronicKey.HasMultipleStorageKeys = secondKey.IsProgrammed;

                                    if (firstKey.IsProgrammed)
                                    {
                                        //First key is programmed, so have to save a copy

                                        ElectronicKeysComparer electronicKeysComparer = new ElectronicKeysComparer();
                                        // The clone, not electronicKey itself, is refreshed from
                                        // the carrier and marked lost, so the original object
                                        // keeps its in-memory state for the event and messages
                                        // below.
                                        ElectronicKey copyElectronicKey = electronicKeysComparer.Clone(electronicKey);

                                        refreshKeyBeforeUpdate(copyElectronicKey, jobCarrier);
                                        markCopyKeyAsLost(copyElectronicKey);
                                    }
                                }
                                else if (jobController.LastError != null)
                                {
                                    //Block key failed
                                    MessageDialogManager.ShowInformation(jobController.LastError.Description, ApplicationConstants.TitleElectronicKeys);
                                }
                            }
                        }
                        else
                        {
                            //Have to block local key
                            JobCommandController jobCommandController = new JobCommandController();

                            jobCommandController.JobProgressedHandler += new JobProgressedHandler(jobController_JobProgressedHandler);

                            Boolean blockKeyResult = jobCommandController.Execute(CLIQAPIPDPort.Key, CLIQAPICarrier.ElectronicKey, new List<JobCommand>() { jobAcceptedKeysReplacement, jobLOALReplacement, jobLOTReplacement });

                            // On the local path a failed block returns from the progress callback,
                            // so the lost copy is not saved. Case 3 and what follows still run.
                            if (!blockKeyResult)
                            {
                                if (jobCommandController.LastError != null)
                                {
                                    MessageDialogManager.ShowInformation(jobCommandController.LastError.Description, ApplicationConstants.TitleElectronicKeys);
                                }

                                //Block key failed
                                return;
                            }
                            else
                            {
                                //Block key successful
                                Key firstKey = (Key)jobCommandController.CarrierBlockStatus.Cylinders[0];
                                Key secondKey = (Key)jobCommandController.CarrierBlockStatus.Cylinders[1];

                                electronicKey.HasMultipleStorageKeys = secondKey.IsProgrammed;

                                if (firstKey.IsProgrammed)
                                {
                                    //First key is programmed, so have to save a copy

                                    ElectronicKeysComparer electronicKeysComparer = new ElectronicKeysComparer();
                                    ElectronicKey copyElectronicKey = electronicKeysComparer.Clone(electronicKey);

                                    refreshKeyBeforeUpdate(copyElectronicKey, jobCarrier);
                                    markCopyKeyAsLost(copyElectronicKey);
                                }
                            }
                        }
                    }

                    #endregion
                }, true);

                #region Case 3: Send the key to remote blocking center
                // Case 3 runs outside the progress view and only with a remote licence. It sends
                // every lost or broken key of the same system to the remote blocking service.
                if (ServiceLocator.Current.GetService<ICLIQLicenseManager>().IsRemoteLicensed())
                {
                    List<ElectronicKey> lostKeyList = new List<ElectronicKey>(ServiceLocator.Current.GetService<IElectronicKeysService>().GetLostBrokenElectronicKeysBySystem(electronicKey.IDSystem));

                    if (lostKeyList.Exists(e => string.Compare(e.Marking, electronicKey.Marking) == 0))
                    {
                        lostKeyList.Add(electronicKey);
                    }
                    var remoteUpdateActions = ServiceLocator.Current.GetService<IControllerActions>();
                    // The send is started and its task is not awaited, so the finish message can
                    // appear before the remote service has answered.
                    Task<bool> sendLostKey = remoteUpdateActions.SendLostKeysAsync(new List<ElectronicKey>(lostKeyList));
                }
                #endregion

                #region Case 4: Update electronic key
                // The status-change event is stamped with local time and the currently
                // authenticated system key, plus the notes entered in the notes dialog.
                ServiceLocator.Current.GetService<IEventActions>().GenerateElectronicKeyStatusChangeEvent(electronicKey, DateTime.Now,
                    ProgramContext.Current.Authentication.AuthenticatedCKey, brokenLostNotesParameter.Notes);

                LogManager.LogBusiness(new LogBusinessSetElectronicKeyAsLostMessage(
                    LogManager.GetCurrentUserInformation(),
                    new LogBusinessCLIQEntityIDInformation(
                    ServiceLocator.Current.GetService<IConfigurationService>().Configuration.AACode.ToLogBusiness(),
                    ProgramContext.Current.System.CurrentSystem.SystemNumber,
                    FCode.FromCLIQAPIFCode(electronicKey.CLIQFCode).ToLogBusiness(),
                    electronicKey.CLIQGroup,
                    electronicKey.CLIQUID
                    ),
                    "T_ELECTRONIC_KEY_INFO_FOR_LOGGING"));

                #endregion

                #region Case 5: Show finish message

                MessageDialogManager.ShowInformation(LanguageManager["T_KEY_LOST_IS_DONE"]);

                #endregion

                #region Case 6: Check what to do with handout report
                // The handout report is printed only when the key holder was copied. copyKeyHolder
                // can only be true after a replacement key was chosen, so newElectronicKey is set
                // here.
                if (copyKeyHolder)
                {
                    PrintHandOutReport(newElectronicKey);
                }

                #endregion

                // The lost key's update message is always sent. The replacement key's is sent only
                // when one was chosen.
                MessageManager.Process(new ElectronicKeyUpdatedMessage(electronicKey));

                if (newElectronicKey != null)
                {
                    MessageManager.Process(new ElectronicKeyUpdatedMessage(newElectronicKey));
                }
                MessageManager.Send(new FocusToLockchartRequestMessage());
            }
            catch (Exception ex)
            {
                // Any exception from the whole flow, including the list-size read failure, is
                // logged and reported with a generic retry message. Work already saved is not
                // rolled back.
                LogManager.LogException(ex);

                MessageDialogManager.ShowInformation(LanguageManager["T_UNABLE_TO_MARK_KEY_AS_LOST_TRY_AGAIN"]);
            }
            
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Builds a one-entry handout report for the replacement key, using its handout data and
        /// key holder.
        /// </summary>
        private void PrintHandOutReport(ElectronicKey newElectronicKey)
        {
            ObservableCollection<HandOut> handOuts = new ObservableCollection<HandOut>();
            ObservableCollection<PersonKeyItem> personKeyItems = new ObservableCollection<PersonKeyItem>();

            PersonKeyItem personKeyItem = new PersonKeyItem
            {
                IDKey = newElectronicKey.ID,
                ItemType = KeyList.KeyListItemType.ElectronicKey,
                KeyName = newElectronicKey.Name,
                KeyMarking = newElectronicKey.Marking,
                KeyAltMarking = newElectronicKey.AltMarking
            };

            handOuts.Add(newElectronicKey.HandOut);
            personKeyItems.Add(personKeyItem);

            ServiceLocator.Current.GetService<IReportManager>().GenerateHandOutReport(handOuts, personKeyItems, newElectronicKey.KeyHolder, null, null, null);
        }

        #endregion
    }
}
