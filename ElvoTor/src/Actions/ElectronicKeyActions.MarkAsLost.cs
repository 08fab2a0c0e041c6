/*
 * Marks an electronic key as lost through a chain of modal dialogs, then records the loss and
 * optionally prepares a replacement key. The dialogs exchange data through ParameterManager: a
 * setup parameter is added before a view is shown, and the presence of that view's result
 * parameter afterwards means the user went on, while its absence ends the action. Choices gathered
 * along the way (replacement key, copy options, block carrier, cylinders, notes) are held in
 * locals and passed to MarkKeyLostAndPrepareReplacement under a progress view. After that come the
 * remote lost-key send, the status event, the business log, the optional hand-out report and the
 * update messages. Any exception is logged and reported as a generic failure.
 */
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
using KeyList = ElvoTor.DataModel.Lists.KeyList;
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
        /// A caller-supplied message replaces the default confirmation text in both the inserted
        /// and not-inserted cases. Declining before the notes dialog returns without marking the
        /// key. However, the replacement key's list-size update and the removal of pending jobs
        /// both run before that dialog, so cancelling later leaves those changes in place.
        /// </summary>
        public void MarkKeyAsLost(ElectronicKey electronicKey, String message = null)
        {
            try
            {
                // This instance is reused for the later checks on whether the replacement key is
                // inserted.
                ICLIQAPIActions iCLIQAPIActions = ServiceLocator.Current.GetService<ICLIQAPIActions>();

                //Check if key is inserted on electronic port
                Boolean keyInserted = iCLIQAPIActions.CheckIfElectronicKeyInserted(CLIQAPIPDPort.Key, electronicKey, true);

                // Here the port check only decides which default question is asked.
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

                // Any answer other than Yes, including closing the dialog, ends the action.
                var result = MessageDialogManager.ShowQuestion_No_Yes(message);

                if (result != MessageDialogButtonType.Yes)
                {
                    return;
                }

                //Authenticate key
                if (ServiceLocator.Current.GetService<IAuthenticationActions>().AuthenticateCurrentCKey(CLIQAPIPDPort.SystemKey, false) != CLIQAPICKeyAuthenticationResult.Authenticated)
                {
                    // The current C-key must authenticate on the system key port; any other result
                    // stops here silently.
                    return;
                }

                // These defaults describe a plain loss with no replacement: nothing is copied, the
                // carrier is None and no cylinders are blocked. The dialog branches below
                // overwrite them.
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

                // Only a programmed key is offered a replacement. For an unprogrammed key, the
                // second IsProgrammed check also fails, so jobCarrier stays None and the flow goes
                // straight to the notes dialog.
                if (electronicKeyUtils.IsProgrammed(electronicKey))
                {
                    // Answering No leaves remoteKeyLost false, so the replacement block is skipped
                    // and blockCylindersAmount stays 0.
                    result = MessageDialogManager.ShowQuestion_No_Yes(LanguageManager["T_WOULD_YOU_LIKE_TO_REPLACE_KEY"]);

                    if (result == MessageDialogButtonType.Yes)
                    {
                        // Setting this flag is what later triggers the wait for the replacement
                        // key and the reading of its list sizes.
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

                        // The parameter's existence is not enough, because it can carry a null
                        // key, which is checked next.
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

                        // copyKeyHolder also controls the hand-out report at the end. Because it
                        // can only become true here, newElectronicKey is non-null whenever that
                        // report is printed.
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

                        // Yes re-reads the port and loops again if the key is still missing.
                        // Cancel abandons the whole action. No breaks out with newInserted false,
                        // so list sizes are not read and blockCylindersAmount stays 0.
                        while (!newInserted)
                        {
                            //Key isn't inserted, question user for how to continue
                            result = MessageDialogManager.ShowInformation_No_Cancel_Yes(LanguageManager["T_PLEASE_INSERTED_NEW_KEY_INTO_SERVICE_PORT_SELECT_YES_TO_READ"]);

                            // The false argument on this re-check differs from the true used on
                            // the first check.
                            if (result == MessageDialogButtonType.Yes)
                            {
                                //Key is inserted, so try to read it
                                newInserted = iCLIQAPIActions.CheckIfElectronicKeyInserted(CLIQAPIPDPort.Key, newElectronicKey, false);

                                continue;
                            }

                            // Cancel exits the method entirely, not just the loop.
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

                            if (readResult == null)
                            {
                                // The outer catch handles this, so the user sees the generic
                                // failure message; the exception text is a language key.
                                throw new Exception("T_UNABLE_TO_READ_LIST_SIZES");
                            }

                            //Check if new/replacement key list sizes are the same

                            if ((electronicKey.LOALMaxSize != readResult.LOALMaxSize) || (electronicKey.ScheduleMaxSize != readResult.ScheduleMaxSize) || (electronicKey.LOTMaxSize != readResult.LOTMaxSize))
                            {
                                //Update key list sizes

                                IElectronicKeysService iElectronicKeysService = ServiceLocator.Current.GetService<IElectronicKeysService>();

                                // The sizes are compared against the lost key but written to the
                                // replacement key's record. That record is saved only when at
                                // least one of the three sizes differs.
                                newElectronicKey.LOALMaxSize = readResult.LOALMaxSize;
                                newElectronicKey.ScheduleMaxSize = readResult.ScheduleMaxSize;
                                newElectronicKey.LOTMaxSize = readResult.LOTMaxSize;

                                iElectronicKeysService.UpdateElectronicKey(newElectronicKey);
                            }

                            // The replacement key's LOT size bounds how many cylinders it can
                            // carry blocking jobs for. For example, a LOTMaxSize of 50 gives
                            // blockCylindersAmount 50, which makes ElectronicKey the proposed
                            // carrier below.
                            blockCylindersAmount = readResult.LOTMaxSize;
                        }

                        #endregion
                    }
                }

                // This stays null for an unprogrammed key, which also skips the cylinder list
                // dialog.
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

                    // Without the dialog's result the action ends before anything is marked.
                    if (!ParameterManager.ExistsParameter<LostKeyBlockCylindersParameter>())
                    {
                        return;
                    }

                    lostKeyBlockCylindersParameter = ParameterManager.GetParameter<LostKeyBlockCylindersParameter>();

                    // The dialog may replace the proposed carrier. The proposal was ElectronicKey
                    // when blockCylindersAmount > 0 and CKey otherwise; for example, an amount of
                    // 0 proposes CKey.
                    jobCarrier = lostKeyBlockCylindersParameter.JobCarrier;
                }

                //Check if job carrier is electronic key
                if (jobCarrier == JobCarrier.ElectronicKey)
                {
                    // Pending jobs are checked only when the replacement key itself will carry the
                    // blocking jobs.
                    ILOTJobsService iLOTJobsService = ServiceLocator.Current.GetService<ILOTJobsService>();

                    //Check if are there pending jobs regargind new key
                    if (iLOTJobsService.AreThereJobsForReplacementKey(newElectronicKey.IDSystem, newElectronicKey.ID))
                    {
                        // Continuing requires clearing the pending jobs; answering No ends the
                        // action.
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

                // This stays null when no cylinder list is shown and is passed on to the marking
                // step unchanged.
                SelectedKeyLostCylinderListParameter reportMarkCylinderGroup = null;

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

                // The notes dialog is shown on every path that reaches this point. It is the last
                // step at which the user can cancel.
                ViewManager.ShowViewDialog<ViewBrokenLostNotes>(ViewIds.VKeyBrokenLostNotes);

                if (!ParameterManager.ExistsParameter<BrokenLostNotesParameter>())
                {
                    return;
                }

                // These notes feed both the marking step and the status-change event.
                BrokenLostNotesParameter brokenLostNotesParameter = ParameterManager.GetParameter<BrokenLostNotesParameter>();

                // Everything inside this callback runs under the progress view, so the dialogs
                // before it must have gathered every choice.
                ProgressViewActions.ShowProgressView(ViewProgressTaskIDs.SetElectronicKeyAsLost, LanguageManager["T_MARKING_KEY_AS_LOST"], false, LanguageManager["T_UNABLE_TO_MARK_KEY_AS_LOST"], () =>
                {
                    // Defaults set earlier are passed unchanged when a step was skipped. For
                    // example, with no replacement the call receives a null newElectronicKey, no
                    // copy flags, newInserted false and 0 cylinders.
                    MarkKeyLostAndPrepareReplacement(electronicKey, newElectronicKey, copyAccesses, copyValidity, copySchedule, copyKeyHolder, brokenLostNotesParameter, reportMarkCylinderGroup, newInserted, jobCarrier, blockCylindersAmount);
                }, true);

                #region Case 3: Send the key to remote blocking center
                // The lost-key list is sent to the remote side only when the remote feature is
                // licensed.
                if (ServiceLocator.Current.GetService<ICLIQLicenseManager>().IsRemoteLicensed())
                {
                    // The list starts from the lost and broken keys the service returns for this
                    // key's system.
                    List<ElectronicKey> lostKeyList = new List<ElectronicKey>(ServiceLocator.Current.GetService<IElectronicKeysService>().GetLostBrokenElectronicKeysBySystem(electronicKey.IDSystem));

                    if (lostKeyList.Exists(e => string.Compare(e.Marking, electronicKey.Marking) == 0))
                    {
                        lostKeyList.Add(electronicKey);
                    }
                    var remoteUpdateActions = ServiceLocator.Current.GetService<IControllerActions>();
                    // The task is not awaited, so this method continues immediately and the send's
                    // result is never observed.
                    Task<bool> sendLostKey = remoteUpdateActions.SendLostKeysAsync(new List<ElectronicKey>(lostKeyList));
                }
                #endregion

                #region Case 4: Update electronic key
                // The event is stamped with the local time, the authenticated C-key and the user's
                // notes.
                ServiceLocator.Current.GetService<IEventActions>().GenerateElectronicKeyStatusChangeEvent(electronicKey, DateTime.Now,
                    ProgramContext.Current.Authentication.AuthenticatedCKey, brokenLostNotesParameter.Notes);

                // The AA code, system number, F-code, group and UID together identify the key in
                // the business log; the last argument is a language key.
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

                // This runs after the remote send was started but not finished.
                MessageDialogManager.ShowInformation(LanguageManager["T_KEY_LOST_IS_DONE"]);

                #endregion

                #region Case 6: Check what to do with handout report
                if (copyKeyHolder)
                {
                    // newElectronicKey cannot be null here, because copyKeyHolder is only set
                    // after a replacement key was selected.
                    PrintHandOutReport(newElectronicKey);
                }

                #endregion

                // The lost key is always announced, and the replacement key only when one was
                // chosen, before focus is requested back on the lockchart.
                MessageManager.Process(new ElectronicKeyUpdatedMessage(electronicKey));

                if (newElectronicKey != null)
                {
                    MessageManager.Process(new ElectronicKeyUpdatedMessage(newElectronicKey));
                }
                MessageManager.Send(new FocusToLockchartRequestMessage());
            }
            catch (Exception ex)
            {
                // This covers every step, including dialog failures and the list-size read error.
                LogManager.LogException(ex);

                MessageDialogManager.ShowInformation(LanguageManager["T_UNABLE_TO_MARK_KEY_AS_LOST_TRY_AGAIN"]);
            }
            
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Builds single-element collections from the replacement key's HandOut and a PersonKeyItem
        /// copied from its ID, name and markings. These are passed to the report manager together
        /// with the key's holder.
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
