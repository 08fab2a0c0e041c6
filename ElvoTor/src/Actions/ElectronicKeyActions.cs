/*
 * Gathers the user-facing operations for one electronic key: opening its dialogs, syncing a
 * standard schedule with the key in the reader, removing dynamic accesses from both the key and
 * the stored lockchart, starting a DST update, and listing the cylinders the key can open. Data
 * moves between these actions and their views through ParameterManager: a parameter is added right
 * before ShowViewDialog and, after the dialog closes, checked with ExistsParameter and read back.
 * Services come from the service locator, and some are cached lazily in fields.
 * ShowSwitchAuditTrailCard and RemoveDynamicAccesses first check that the key is inserted and
 * update its firmware if needed, then talk to it through the CLIQ API on the key port.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ElvoTor.Actions
{
    public partial class ElectronicKeyActions : Base.ActionsBase, Interfaces.IElectronicKeyActions
    {
        /// <summary>
        /// These fields back the lazy properties below; each stays null until its property is first
        /// read, then holds the service resolved from the locator for the life of this instance.
        /// </summary>
        private Interfaces.IProgressViewActions progressViewActions;
        private Services.Interfaces.ICKeysService ckeysService;
        private Services.Interfaces.ICylindersService cylindersService;
        private Services.Interfaces.IRemotePDsService remotePDsService;

        /// <summary>
        /// Nothing is injected here; dependencies are fetched from the service locator when they
        /// are used.
        /// </summary>
        public ElectronicKeyActions()
        {

        }

        //Actions
        private Interfaces.IProgressViewActions ProgressViewActions { get { if (this.progressViewActions == null) { this.progressViewActions = Utils.DependencyInjection.ServiceLocator.Current.GetService<Interfaces.IProgressViewActions>(); } return this.progressViewActions; } }

        //Services
        private Services.Interfaces.ICKeysService CKeysService { get { if (this.ckeysService == null) { this.ckeysService = Utils.DependencyInjection.ServiceLocator.Current.GetService<Services.Interfaces.ICKeysService>(); } return this.ckeysService; } }
        /// <summary>
        /// Same lazy pattern as above: the locator is queried once and the result reused; if the
        /// locator returns null, the field stays null and the next read queries again.
        /// </summary>
        private Services.Interfaces.ICylindersService CylindersService { get { if (this.cylindersService == null) { this.cylindersService = Utils.DependencyInjection.ServiceLocator.Current.GetService<Services.Interfaces.ICylindersService>(); } return this.cylindersService; } }
        private Services.Interfaces.IRemotePDsService RemotePDsService { get { if (this.remotePDsService == null) { this.remotePDsService = Utils.DependencyInjection.ServiceLocator.Current.GetService<Services.Interfaces.IRemotePDsService>(); } return this.remotePDsService; } }

        /// <summary>
        /// Opens the key's context menu as a modal dialog; this method neither registers nor reads
        /// back any parameter.
        /// </summary>
        public void ShowContextMenu()
        {
            Views.Keys.ViewContextMenuElectronicKey viewContextMenuElectronicKeyDialog = ViewManager.ShowViewDialog<Views.Keys.ViewContextMenuElectronicKey>(nameof(Views.Keys.ViewContextMenuElectronicKey));

        }

        public void ShowCard()
        {
            Views.Keys.ViewElectronicKeyCard viewElectronicKeyCardDialog = ViewManager.ShowViewDialog<Views.Keys.ViewElectronicKeyCard>(nameof(Views.Keys.ViewElectronicKeyCard));
           
        }
        /// <summary>
        /// Reads the ShowKeyScheduleCardParameter the caller registered and takes the key behind
        /// its adapter. For a Standard schedule it reads the inserted key's schedule and lets the
        /// user take it over. It then re-registers a parameter and opens the schedule card. After
        /// the card closes, the absence of a ScheduleUpdatedParameter puts the schedule from the
        /// clone back on the matching key list entry.
        /// </summary>
        public void ShowKeyScheduleCard()
        {
            Parameters.Keys.ShowKeyScheduleCardParameter showKeyScheduleCardParameter = ParameterManager.GetParameter<Parameters.Keys.ShowKeyScheduleCardParameter>();
            DataModel.Lists.KeyList.KeyListItemElectronicKeyAdapter keyListItemElectronicKeyAdapter = showKeyScheduleCardParameter.KeyListItemElectronicKeyAdapter;


         
            DataModel.ElectronicKey originalKey = keyListItemElectronicKeyAdapter.UnderlyingElectronicKey;

            // The clone is taken before anything below changes the key, so it holds the schedule
            // as it was when this method started; the else branch at the end writes that schedule
            // back.
            DataModel.ElectronicKey electronicKeyClone = originalKey.CloneEntity();

            // Only Standard mode is compared with the key; other modes go straight to the card.
            // The cast of ScheduleData to KeyStandardSchedule further down relies on this check.
            if (originalKey.ScheduleMode == Types.Schedules.KeyScheduleMode.Standard)
            {
                // Any exception from reading or comparing is swallowed; the card then opens with
                // the stored schedule unchanged.
                try
                {
                    CLIQApi.Interfaces.ICLIQAPI cliqAPI = Utils.DependencyInjection.ServiceLocator.Current.GetService<CLIQApi.Interfaces.ICLIQAPI>();
                    CLIQApi.Parts.DataModel.Commands.CLIQAPIElementIdentity elementIdentity = cliqAPI.Information.ReadElementIdentityExtended(CLIQApi.Types.CLIQAPIPDPort.Key);

                    // The schedule is read only when the inserted key's UID and group both match
                    // this key's record, so a different key in the reader never replaces this
                    // key's schedule.
                    if (elementIdentity.UID == originalKey.CLIQUID && elementIdentity.Group == originalKey.CLIQGroup)
                    {
                        DataModel.SubModel.Schedules.KeyStandardSchedule standardSchedule = new DataModel.SubModel.Schedules.KeyStandardSchedule();

                        // i runs from 1 to 7, giving seven calls; each call fills its part into
                        // standardSchedule, which starts empty.
                        for (int i = 1; i < 8; i++)
                        {
                            cliqAPI.Time.GetOperationalSchedule(CLIQApi.Types.CLIQAPIPDPort.Key, i, originalKey, standardSchedule);
                        }

                        // Only when the two schedules differ is the user asked, and only the
                        // UpdateFromKey answer replaces the stored schedule object on the original
                        // key; any other answer keeps it.
                        if (!DataModel.SubModel.Schedules.KeyStandardSchedule.Compare(standardSchedule, (DataModel.SubModel.Schedules.KeyStandardSchedule)originalKey.ScheduleData))
                        {
                            if (MessageDialogManager.ShowQuestion_Schedule(LanguageManager["warning_key_schedule_was_locally_updated"]) == Managers.MessageDialogs.Types.MessageDialogButtonType.UpdateFromKey)
                            {
                                //Update local key schedule
                                originalKey.ScheduleData = standardSchedule;
                            }
                        }
                    }
                }
                catch (Exception)
                { }
            }

            //Set Parameter to open dialog
            ParameterManager.AddParameter(new Parameters.Keys.ShowKeyScheduleCardParameter(keyListItemElectronicKeyAdapter));
            // The parameter registered just before wraps the same adapter, so the card sees this
            // key, which may now carry the schedule read from the hardware.
            Views.Keys.ViewElectronicKeyScheduleCard viewElectronicKeyScheduleCard = ViewManager.ShowViewDialog<Views.Keys.ViewElectronicKeyScheduleCard>(nameof(Views.Keys.ViewElectronicKeyScheduleCard));

            // The branch depends on whether the card left a ScheduleUpdatedParameter behind; when
            // it did, the parameter is fetched and nothing else happens here.
            if (ParameterManager.ExistsParameter<Parameters.Keys.ScheduleUpdatedParameter>())
            { 
                Parameters.Keys.ScheduleUpdatedParameter scheduleUpdatedParameter = ParameterManager.GetParameter<Parameters.Keys.ScheduleUpdatedParameter>();

            }
            else
            {
                //Found it and Update it
                Services.Interfaces.IKeyListService keyListService = Utils.DependencyInjection.ServiceLocator.Current.GetService<Services.Interfaces.IKeyListService>();
                // The system's key list is loaded with all element states in CLIQ structure, and
                // the entry whose ID matches the adapter gets the clone's schedule, the one the
                // key had on entry.
                List<DataModel.Lists.KeyList.KeyListItemAdapter> keyListOld = new List<DataModel.Lists.KeyList.KeyListItemAdapter>(keyListService.GetKeyListBySystem(originalKey.IDSystem,Types.Lockchart.SelectionKeyCylinderStates.AllElements,true, Types.Lockchart.SelectionStructure.CLIQStructure));
                // Find returns null when no entry has this ID, and the check below then changes
                // nothing; a match is cast to an electronic key adapter before its schedule is
                // set.
                DataModel.Lists.KeyList.KeyListItemAdapter keyListItemAdapter = keyListOld.Find(x => x.ID == keyListItemElectronicKeyAdapter.ID);

                if (keyListItemAdapter != null)
                {
                    ((DataModel.Lists.KeyList.KeyListItemElectronicKeyAdapter)keyListItemAdapter).UnderlyingElectronicKey.ScheduleData = electronicKeyClone.ScheduleData;
                }
            }
        }

        public void ShowKeyValidityCard()
        {
            Views.Keys.ViewElectronicKeyValidityCard viewElectronicKeyValidityCardDialog = ViewManager.ShowViewDialog<Views.Keys.ViewElectronicKeyValidityCard>(nameof(Views.Keys.ViewElectronicKeyValidityCard));
        }

        public void ShowRevalidationSettings()
        {
            Views.Remote.ViewElectronicKeyRevalidationSettings viewElectronicKeyRevalidationSettingsDialog = ViewManager.ShowViewDialog<Views.Remote.ViewElectronicKeyRevalidationSettings>(nameof(Views.Remote.ViewElectronicKeyRevalidationSettings));
        }

        public void ShowKeySyncTimeCard()
        {
            Views.Keys.ViewElectronicKeySyncTimeCard viewElectronicKeySyncTimeCardDialog = ViewManager.ShowViewDialog<Views.Keys.ViewElectronicKeySyncTimeCard>(nameof(Views.Keys.ViewElectronicKeySyncTimeCard));
        }

        /// <summary>
        /// Takes the key from the audit-trail parameter the caller registered, checks that it is
        /// inserted, updates firmware if needed, reads the key's C-options into the parameter, then
        /// registers it again and opens the dialog.
        /// </summary>
        public void ShowSwitchAuditTrailCard()
        {
            Parameters.AuditTrail.SetupSwitchKeyAuditTrailParameter setupSwitchKeyAuditTrailParameter = ParameterManager.GetParameter<Parameters.AuditTrail.SetupSwitchKeyAuditTrailParameter>();
            DataModel.ElectronicKey usedElectronicKey = setupSwitchKeyAuditTrailParameter.ElectronicKey;

            // If the insert check fails, the method ends here: no firmware step, no options read,
            // no dialog.
            if (!Utils.DependencyInjection.ServiceLocator.Current.GetService<Interfaces.ICLIQAPIActions>().CheckIfElectronicKeyInserted(CLIQApi.Types.CLIQAPIPDPort.Key, usedElectronicKey, false))
            {
                return;
            }

            //Check and update firmware version if needed
            Utils.DependencyInjection.ServiceLocator.Current.GetService<Interfaces.IFirmwareActions>().UpdateFirmwareVersionIfNeeded(usedElectronicKey);

            // A failed options read shows an error and returns before the parameter is added back,
            // so the dialog only opens once COptions has been set from the key.
            try
            {
                CLIQApi.Types.CLIQAPICOptions cliqAPICOptions = CLIQAPI.DeviceOptions.ReadCOptions(CLIQApi.Types.CLIQAPIPDPort.Key);
                setupSwitchKeyAuditTrailParameter.COptions = cliqAPICOptions;
            }
            catch
            {
                MessageDialogManager.ShowError(LanguageManager["message_error_cliq_reading_key_options"]);
                return;
            }

            ParameterManager.AddParameter(setupSwitchKeyAuditTrailParameter);
            Views.AuditTrail.ViewSwitchKeyAuditTrail viewSwitchKeyAuditTrail = ViewManager.ShowViewDialog<Views.AuditTrail.ViewSwitchKeyAuditTrail>(nameof(Views.AuditTrail.ViewSwitchKeyAuditTrail));
        }
        /// <summary>
        /// The key reaches the event log view only through this new parameter, registered right
        /// before the view opens.
        /// </summary>
        public void ShowEventLogsCard(DataModel.ElectronicKey electronicKey)
        {
            Parameters.Events.ShowEventLogsParameter showEventLogsParameter = new Parameters.Events.ShowEventLogsParameter(electronicKey);
            ParameterManager.AddParameter(showEventLogsParameter);
            Views.Events.ViewEventLogs viewEventLogs = ViewManager.ShowViewDialog<Views.Events.ViewEventLogs>(nameof(Views.Events.ViewEventLogs));
        }
        /// <summary>
        /// After confirmation, an insert check, a firmware update and a check for pending
        /// authorization jobs, this authenticates, clears the key's LOAL, replaces each cylinder's
        /// access with the transition manager's result, logs two events per change and saves. It
        /// then refreshes the stored list sizes. If an exception occurs after any access was
        /// changed, the changed entries are restored from the recorded old values.
        /// </summary>
        public void RemoveDynamicAccesses(DataModel.ElectronicKey electronicKey)
        {
            // Any answer other than an explicit Yes cancels before the key is touched.
            if (MessageDialogManager.ShowQuestion_No_Yes(LanguageManager["message_are_you_sure_remove_dynamic_key_accesses"]) != Managers.MessageDialogs.Types.MessageDialogButtonType.Yes)
            {
                return;
            }

            if (!Utils.DependencyInjection.ServiceLocator.Current.GetService<Interfaces.ICLIQAPIActions>().CheckIfElectronicKeyInserted(CLIQApi.Types.CLIQAPIPDPort.Key, electronicKey, false))
            {
                return;
            }

            //Check and update firmware version if needed
            Utils.DependencyInjection.ServiceLocator.Current.GetService<Interfaces.IFirmwareActions>().UpdateFirmwareVersionIfNeeded(electronicKey);

            //Check if there are pending authorizations
            Services.Interfaces.IDynamicKeyJobsService jobsService = Utils.DependencyInjection.ServiceLocator.Current.GetService<Services.Interfaces.IDynamicKeyJobsService>();
            // Pending jobs of type Authorizations block the removal with an information message;
            // other pending job types are not checked.
            if (jobsService.AreTherePendingJobsForDynamicKey(electronicKey.IDSystem, electronicKey.ID, new Types.Jobs.JobType[] { Types.Jobs.JobType.Authorizations }))
            {
                MessageDialogManager.ShowInformation(LanguageManager["information_there_are_pending_authorizations"]);
                return;
            }

            Actions.Interfaces.IEventActions eventActions = Utils.DependencyInjection.ServiceLocator.Current.GetService<Actions.Interfaces.IEventActions>();

            Services.Interfaces.IAccessesService accessesService = Utils.DependencyInjection.ServiceLocator.Current.GetService<Services.Interfaces.IAccessesService>();

            // These record every change so the catch block can undo it: isChanged tells whether
            // anything was modified, and the two lists hold, at matching positions, each changed
            // access index and its value before the change.
            bool isChanged = false;
            List<int> accessIndexesUpdatedList = new List<int>();
            List<DataModel.SubModel.Accesses.AccessTypes> oldAccessTypeList = new List<DataModel.SubModel.Accesses.AccessTypes>();

            // Declared outside the try so the catch can pass the same object to
            // RestorePreviousAccesses.
            DataModel.Accesses accesses = null;

            try
            {
                accesses = accessesService.GetAccessesByID(electronicKey.IDSystem, Types.Accesses.AccessesKeyType.ElectronicKey, electronicKey.ID);

                // With no stored accesses for the key there is nothing to transition; an error is
                // shown before authentication, so neither the key nor the database changes.
                if (accesses == null)
                {
                    MessageDialogManager.ShowError(LanguageManager["message_error_can_remove_all_accesses_dynamic_key"]);
                    return;
                }

                //Authenticate with C-Key
                if (Utils.DependencyInjection.ServiceLocator.Current.GetService<Interfaces.IAuthenticationActions>().AuthenticateIndirect(ElvoTor.CLIQApi.Types.CLIQAPIPDPort.Key, true) != CLIQApi.Types.CLIQAPIIndirectAuthenticationResult.Authenticated)
                {
                    // Any result other than Authenticated returns without a message, before the
                    // LOAL is cleared.
                    return;
                }

                // This clears the whole LOAL list on the inserted key. The stored accesses and
                // events below follow the key, so a cancelled authentication or a failed delete
                // leaves them as they were.
                CLIQAPI.Accesses.DeleteFullLOAL(CLIQApi.Types.CLIQAPIPDPort.Key);

                // Every cylinder of the system is visited, not only those the key opens; the
                // transition manager decides per access value whether anything is removed.
                var cylinders = Utils.DependencyInjection.ServiceLocator.Current.GetService<Services.Interfaces.ICylindersService>().GetCylindersBySystem(electronicKey.IDSystem);
                Utils.Lockchart.LockchartAccessesTransitionManagerRemoveDynamic transitionManager = new Utils.Lockchart.LockchartAccessesTransitionManagerRemoveDynamic();

                var ncylinders = cylinders.Count;
                for (int i = 0; i < ncylinders; i++)
                {
                    int accessIndex = cylinders[i].AccessesIndex;

                    var oldAccess = accesses.GetAccess(accessIndex);

                    // A result equal to the old value means nothing is removed for this cylinder,
                    // so it gets no update, record or event.
                    var newAccess = transitionManager.Transition(oldAccess);

                    if (oldAccess != newAccess)
                    {
                        isChanged = true;

                        // Index and old value are appended together, so position n in both lists
                        // always describes the same change.
                        accessIndexesUpdatedList.Add(accessIndex);
                        oldAccessTypeList.Add(oldAccess);

                        // The change is made only in memory; it reaches the database in one
                        // UpdateAccesses call after the loop.
                        accesses.SetAccess(accessIndex, newAccess);

                        // Side starts as Both; an EM cylinder gives side A, an ME cylinder side B,
                        // and any other type keeps Both.
                        Types.Lockchart.LockchartAccessSide side = Types.Lockchart.LockchartAccessSide.Both;

                        switch (cylinders[i].Type)
                        {
                            case Types.Cylinders.CylinderType.EM:
                                side = Types.Lockchart.LockchartAccessSide.A;
                                break;
                            case Types.Cylinders.CylinderType.ME:
                                side = Types.Lockchart.LockchartAccessSide.B;
                                break;
                            default:
                                break;
                        }

                        // Two events per changed cylinder with the same key, authenticated C-Key,
                        // cylinder and side: first RemoveAccessRequired, then
                        // RemoveAccessProgrammed, each stamped with its own DateTime.Now.
                        eventActions.GenerateDynamicKeyAccessChangeEvent(electronicKey, DateTime.Now, ElvoTor.Context.ProgramContext.Current.Authentication.AuthenticatedCKey, cylinders[i].ID, side, Types.Events.EventAccessChangeType.RemoveAccessRequired);
                        eventActions.GenerateDynamicKeyAccessChangeEvent(electronicKey, DateTime.Now, ElvoTor.Context.ProgramContext.Current.Authentication.AuthenticatedCKey, cylinders[i].ID, side, Types.Events.EventAccessChangeType.RemoveAccessProgrammed);
                    }
                }

                // When no cylinder changed nothing is saved, although the key's LOAL has already
                // been cleared above.
                if (isChanged)
                {
                    //Update Accesses
                    accessesService.UpdateAccesses(accesses);
                }

                // Refreshing the stored list sizes is best effort: its exceptions are swallowed
                // here, so they never reach the outer catch and never trigger a restore.
                try
                {
                    CLIQApi.Parts.DataModel.Commands.CLIQAPIReadKeyListSizes readKeyListSizes = CLIQAPI.Information.ReadKeyListSizes(CLIQApi.Types.CLIQAPIPDPort.Key);

                    // The key record is written only when at least one of the three sizes differs,
                    // and then all three are copied from the key.
                    if (electronicKey.LOALMaxSize != readKeyListSizes.LOALMaxSize || electronicKey.ScheduleMaxSize != readKeyListSizes.ScheduleMaxSize || electronicKey.LOTMaxSize != readKeyListSizes.LOTMaxSize)
                    {
                        Services.Interfaces.IElectronicKeysService electronicKeysService = Utils.DependencyInjection.ServiceLocator.Current.GetService<Services.Interfaces.IElectronicKeysService>();

                        electronicKey.LOALMaxSize = readKeyListSizes.LOALMaxSize;
                        electronicKey.ScheduleMaxSize = readKeyListSizes.ScheduleMaxSize;
                        electronicKey.LOTMaxSize = readKeyListSizes.LOTMaxSize;
                        electronicKeysService.UpdateElectronicKey(electronicKey);
                    }
                }
                catch { }

                // The success message and lockchart refresh come last, so neither happens if an
                // earlier step threw.
                MessageDialogManager.ShowInformation(LanguageManager["message_ok_electronic_key_dynamic_accesses_removed"]);

                MessageManager.Send(new ElvoTor.Messages.Lockchart.RefreshLockchartRequestMessage());
            }
            catch (Exception ex)
            {
                // Only an exception after the first changed access triggers a restore; a failure
                // before that, such as in the LOAL delete, leaves isChanged false and nothing to
                // undo.
                if (isChanged)
                {
                    //Restore previous accesses
                    RestorePreviousAccesses(accesses, accessIndexesUpdatedList, oldAccessTypeList);
                }

                LogManager.LogException(ex);
                MessageDialogManager.ShowInformation(LanguageManager["message_error_could_not_remove_dynamic_key_accesses"]);
            }
        }

        /// <summary>
        /// The two dates, either of which may be null, are captured by the lambda and passed
        /// unchanged to UpdateElectronicKeyDST when the progress view runs the task.
        /// </summary>
        public void UpdateDST(DateTime? dstSummer, DateTime? dstWinter)
        {
            try
            {
                // The work runs inside the progress view. The catch below only sees exceptions
                // thrown while the view is being set up.
                ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Actions.Interfaces.IProgressViewActions>().ShowProgressView(UIModel.ViewProgressTasks.ViewProgressTaskIDs.UpdateDST, LanguageManager["title_updating"], false, LanguageManager["label_updating_dst_configuration_keys"], () => UpdateElectronicKeyDST(dstSummer, dstWinter), true);
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
            }
        }
        /// <summary>
        /// Shows the options dialog first; if it leaves no ReportOptionsParameter, no report is
        /// made. Otherwise its four side flags go straight to GetCylinderAccessesForReports and the
        /// result is handed to the report manager with the key.
        /// </summary>
        public void ShowKeyAccessCylinderListReport(DataModel.ElectronicKey electronicKey)
        {
            ParameterManager.AddParameter(new Parameters.Reports.SetupReportOptionsParameter(electronicKey));
            Views.Reports.ViewSelectReportOptions viewSelectReportOptions = ViewManager.ShowViewDialog<Views.Reports.ViewSelectReportOptions>(nameof(Views.Reports.ViewSelectReportOptions));

            if (!ParameterManager.ExistsParameter<Parameters.Reports.ReportOptionsParameter>())
            {
                return;
            }

            Parameters.Reports.ReportOptionsParameter reportOptionsParameter = ParameterManager.GetParameter<Parameters.Reports.ReportOptionsParameter>();

            ReportManager.GenerateKeyAccessCylinderListReport(this.GetCylinderAccessesForReports(electronicKey, reportOptionsParameter.ASideChecked, reportOptionsParameter.ASideMechanicalChecked, reportOptionsParameter.BSideChecked, reportOptionsParameter.BSideMechanicalChecked), electronicKey);
        }

        /// <summary>
        /// For each cylinder of the key's system, takes the key's access at the cylinder's
        /// AccessesIndex, skips empty accesses and Planned cylinders, asks whether the key opens it
        /// under the four side flags, and adds it with the matching side unless the answer is No.
        /// Unlike GetCylinderAccesses, Planned cylinders are left out.
        /// </summary>
        public ObservableCollection<UIModel.CylinderAccesses.CylinderAccessItem> GetCylinderAccessesForReports(DataModel.ElectronicKey electronicKey, bool aSide, bool aSideMechanical, bool bSide, bool bSideMechanical)
        {
            Services.Interfaces.ICylindersService cylindersService = Utils.DependencyInjection.ServiceLocator.Current.GetService<Services.Interfaces.ICylindersService>();
            Services.Interfaces.IAccessesService accessesService = Utils.DependencyInjection.ServiceLocator.Current.GetService<Services.Interfaces.IAccessesService>();

            Utils.Cylinders.CylinderUtils cylinderUtils = new Utils.Cylinders.CylinderUtils();
            Utils.LockchartAccesses.LockchartAccessesUtils lockchartAccessesUtils = new Utils.LockchartAccesses.LockchartAccessesUtils();

            // Created before the try, so the error path can still return what was collected up to
            // the failure.
            ObservableCollection<UIModel.CylinderAccesses.CylinderAccessItem> cylinderAccesses = new ObservableCollection<UIModel.CylinderAccesses.CylinderAccessItem>();

            try
            {
                DataModel.Accesses accesses = accessesService.GetAccessesByID(electronicKey.IDSystem, Types.Accesses.AccessesKeyType.ElectronicKey, electronicKey.ID);
                var cylinders = cylindersService.GetCylindersBySystem(electronicKey.IDSystem);

                var cylindersCount = cylinders.Count;
                for (int j = 0; j < cylindersCount; j++)
                {
                    var cylinder = cylinders[j];
                    var aix = cylinder.AccessesIndex;
                    var aType = accesses.GetAccess(aix);

                    if (!aType.IsEmpty())
                    {
                        // continue inside this switch moves on to the next cylinder of the for
                        // loop, not just out of the switch.
                        switch (cylinder.Status)
                        {
                            case Types.Cylinders.CylinderStatus.Planned:
                                continue;
                            default:
                                break;
                        }

                        var canOpen = lockchartAccessesUtils.CanElectronicKeyOpenCylinderForReports(cylinder, aType, aSide, aSideMechanical, bSide, bSideMechanical);

                        Types.Cylinders.CylinderSide cs = Types.Cylinders.CylinderSide.None;

                        // Yes maps to side None, and Both, ASide and BSide to the side of the same
                        // name; No and any other value keep None.
                        switch (canOpen)
                        {
                            case Types.Accesses.CanKeyOpenCylinderType.Yes:
                                cs = Types.Cylinders.CylinderSide.None;
                                break;
                            case Types.Accesses.CanKeyOpenCylinderType.Both:
                                cs = Types.Cylinders.CylinderSide.Both;
                                break;
                            case Types.Accesses.CanKeyOpenCylinderType.ASide:
                                cs = Types.Cylinders.CylinderSide.ASide;
                                break;
                            case Types.Accesses.CanKeyOpenCylinderType.BSide:
                                cs = Types.Cylinders.CylinderSide.BSide;
                                break;
                            default:
                                break;
                        }

                        // Only No excludes a cylinder; any other answer, including one the switch
                        // does not name, is added.
                        if (canOpen != Types.Accesses.CanKeyOpenCylinderType.No)
                        {
                            cylinderAccesses.Add(new UIModel.CylinderAccesses.CylinderAccessItem(cylinder, cs));
                        }
                    }
                }

                return cylinderAccesses;
            }
            catch (Exception e)
            {
                // Any failure shows one error and logs it, and the caller still gets a list, which
                // may be empty or partial.
                MessageDialogManager.ShowError(LanguageManager["message_error_cannot_load_cylinder_accesses_from_clique_manager"]);
                LogManager.LogException(e);

                return cylinderAccesses;
            }
        }

        /// <summary>
        /// Same walk as GetCylinderAccessesForReports, but without side flags and without skipping
        /// Planned cylinders; CanElectronicKeyOpenCylinder decides from the cylinder and access
        /// alone.
        /// </summary>
        public ObservableCollection<UIModel.CylinderAccesses.CylinderAccessItem> GetCylinderAccesses(DataModel.ElectronicKey electronicKey)
        {
            Services.Interfaces.ICylindersService cylindersService = Utils.DependencyInjection.ServiceLocator.Current.GetService<Services.Interfaces.ICylindersService>();
            Services.Interfaces.IAccessesService accessesService = Utils.DependencyInjection.ServiceLocator.Current.GetService<Services.Interfaces.IAccessesService>();

            Utils.Cylinders.CylinderUtils cylinderUtils = new Utils.Cylinders.CylinderUtils();
            Utils.LockchartAccesses.LockchartAccessesUtils lockchartAccessesUtils = new Utils.LockchartAccesses.LockchartAccessesUtils();

            ObservableCollection<UIModel.CylinderAccesses.CylinderAccessItem> cylinderAccesses = new ObservableCollection<UIModel.CylinderAccesses.CylinderAccessItem>();

            try
            {
                DataModel.Accesses accesses = accessesService.GetAccessesByID(electronicKey.IDSystem, Types.Accesses.AccessesKeyType.ElectronicKey, electronicKey.ID);
                var cylinders = cylindersService.GetCylindersBySystem(electronicKey.IDSystem);

                var cylindersCount = cylinders.Count;
                for (int j = 0; j < cylindersCount; j++)
                {
                    var cylinder = cylinders[j];
                    var aix = cylinder.AccessesIndex;
                    var aType = accesses.GetAccess(aix);

                    if (!aType.IsEmpty())
                    {
                        var canOpen = lockchartAccessesUtils.CanElectronicKeyOpenCylinder(cylinder, aType);

                        Types.Cylinders.CylinderSide cs = Types.Cylinders.CylinderSide.None;

                        switch (canOpen)
                        {
                            case Types.Accesses.CanKeyOpenCylinderType.Yes:
                                cs = Types.Cylinders.CylinderSide.None;
                                break;
                            case Types.Accesses.CanKeyOpenCylinderType.Both:
                                cs = Types.Cylinders.CylinderSide.Both;
                                break;
                            case Types.Accesses.CanKeyOpenCylinderType.ASide:
                                cs = Types.Cylinders.CylinderSide.ASide;
                                break;
                            case Types.Accesses.CanKeyOpenCylinderType.BSide:
                                cs = Types.Cylinders.CylinderSide.BSide;
                                break;
                            default:
                                break;
                        }

                        // As in the report version, every answer except No adds the cylinder with
                        // the side chosen above.
                        if (canOpen != Types.Accesses.CanKeyOpenCylinderType.No)
                        {
                            cylinderAccesses.Add(new UIModel.CylinderAccesses.CylinderAccessItem(cylinder, cs));
                        }
                    }
                }

                return cylinderAccesses;
            }
            catch (Exception e)
            {
                MessageDialogManager.ShowError(LanguageManager["message_error_cannot_load_cylinder_accesses_from_clique_manager"]);
                LogManager.LogException(e);

                return cylinderAccesses;
            }
        }
    }
}
