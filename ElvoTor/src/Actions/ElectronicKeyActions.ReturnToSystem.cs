/*
 * Returns an electronic key to the system after the user confirms it, whether or not the key is
 * inserted in the programming device. If the key is inserted, the system key and the inserted key
 * are authenticated first. Dialogs then collect the new status, when the key has a holder, and the
 * notes. Inside one database transaction the method records the status change, clears the holder
 * and validity for stock keys, and creates hand-in or hand-out reports. Afterwards it sends lost
 * keys to controllers, broadcasts the change, logs it and notifies listeners.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Transactions;
using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.CLIQApi.Exceptions;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils;
using ElvoTor.Context;
using ElvoTor.DataModel;
using KeyList = ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.DataModel.SubModel.Schedules;
using ElvoTor.Managers;
using ElvoTor.Managers.License.Interfaces;
using ElvoTor.Managers.Logs;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Keys;
using ElvoTor.Managers.MessageDialogs;
using ElvoTor.Managers.MessageDialogs.Types;
using ElvoTor.Managers.Reports.Interfaces;
using ElvoTor.Messages;
using ElvoTor.Messages.KeyLines;
using ElvoTor.Parameters.KeyBrokenLost;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.HandOutIn;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Reports;
using ElvoTor.Types.Schedules;
using ElvoTor.UIModel;
using ElvoTor.UIModel.PersonKeyCylinder;
using ElvoTor.Utils;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Logging;
using ElvoTor.Views.KeyBrokenLost;
using FCode = ElvoTor.CLIQ.CLIQObjects.FCode;

// ReSharper disable SuggestBaseTypeForParameter

namespace ElvoTor.Actions
{
    /// <summary>
    /// Actions Class for ElectronicKeys.
    /// </summary>
    public partial class ElectronicKeyActions : ActionsBase, IElectronicKeyActions
    {
        // ELECTRONIC KEYS
        /// <summary>
        /// Returns an electronic key to the system.
        /// </summary>
        /// <param name="electronicKey">The electronic key.</param>
        public void ReturnToSystem(ElectronicKey electronicKey)
        {
            // Every step, including the dialogs, database work and key writes, runs inside this
            // try, so any exception ends in the single failure message in the catch.
            try
            {
                // Ask user if we really want to proceed to return an electronic key to system
                if (MessageDialogManager.ShowQuestion_No_Yes(LanguageManager["RETURN_ELECTRONIC_KEY_TO_SYSTEM_QUESTION"]) != MessageDialogButtonType.Yes)
                {
                    // Any answer other than Yes ends the action with nothing changed and no
                    // further message.
                    return;
                }

                // The last argument asks the check to include the system-affiliation and integrity
                // checks that the retry below skips.
                var cliqAPIActions = ServiceLocator.Current.GetService<ICLIQAPIActions>();

                // Check if electronic key is inserted
                var isInserted = cliqAPIActions.CheckIfElectronicKeyInserted(CLIQAPIPDPort.Key, electronicKey, true);

                BrokenLostNotesParameter notesParameter;

                // Ask user to insert it.
                if (!isInserted)
                {
                    // Yes retries the insertion check, Cancel stops, and No continues with
                    // isInserted still false, so the key is returned without being read or
                    // written.
                    var choice = MessageDialogManager.ShowInformation_No_Cancel_Yes(LanguageManager["RETURN_ELECTRONIC_KEY_TO_SYSTEM_KEY_NOT_INSERTED_INFO"]);

                    if (choice == MessageDialogButtonType.Yes)
                    {
                        // Set to should not check system affiliation since the key must be lost or broken and might be potentially foreign.
                        // We do not check the CKey integrity since this CKey can be off-line and not written in the Database before.
                        // It will be checked upon PKey plugged in which is required to return the key status.
                        isInserted = cliqAPIActions.CheckIfElectronicKeyInserted(CLIQAPIPDPort.Key, electronicKey, false);
                        // The relaxed check still failed, so the key cannot be reached and the
                        // action stops.
                        if (!isInserted)
                        {
                            // The same message is shown as for Cancel below.
                            MessageDialogManager.ShowInformation(LanguageManager["STRING_1376127"]);
                            return;
                        }
                    }

                    // Reached only when the key was not inserted; a Yes with a successful retry
                    // also passes this test and continues.
                    if (choice == MessageDialogButtonType.Cancel)
                    {
                        MessageDialogManager.ShowInformation(LanguageManager["STRING_1376127"]);
                        return;
                    }
                }

                // Reset here so no stale value is used when the notes dialog is cancelled and the
                // method returns early.
                notesParameter = null;

                // Everything up to the end of the database transaction, including authentication
                // and the validity write to the key, runs within this CLIQ API communication
                // scope, which is disposed on every early return.
                using (new CLIQAPICommunicationTransaction())
                {
                    if (isInserted)
                    {
                        // Authentication is needed only when the physical key will be written
                        // below; without it the status is changed in the database alone.
                        var authenticationActions = ServiceLocator.Current.GetService<IAuthenticationActions>();

                        // The current system key at the system-key port is checked first, then the
                        // inserted key indirectly; either failure stops silently, with no changes
                        // made.
                        if (authenticationActions.AuthenticateCurrentCKey(CLIQAPIPDPort.SystemKey, false) != CLIQAPICKeyAuthenticationResult.Authenticated)
                        {
                            return;
                        }

                        if (authenticationActions.AuthenticateIndirect(CLIQAPIPDPort.Key, true) != CLIQAPIIndirectAuthenticationResult.Authenticated)
                        {
                            return;
                        }
                    }

                    // InStock is the default when the key has no holder, so no status dialog is
                    // shown in that case.
                    var newStatus = KeyStatus.InStock;
                    var previousStatus = electronicKey.Status;
                    var keyHolder = electronicKey.KeyHolder;

                    // Let the user choose the new status when the key has a holder.
                    if (electronicKey.KeyHolder != null)
                    {
                        // The options view reads this setup parameter and, on confirmation, leaves
                        // a ReturnToSystemOptionsParameter behind; a missing result parameter is
                        // treated as a cancel.
                        ParameterManager.AddParameter(new SetupReturnToSystemOptionsParameter(electronicKey));
                        ViewManager.ShowViewDialog<ViewReturnToSystemOptions>("STRING_1376208");

                        if (!ParameterManager.ExistsParameter<ReturnToSystemOptionsParameter>())
                        {
                            return;
                        }

                        // The chosen status can be HandedOut, which triggers the hand-out report
                        // branch below when the key was broken.
                        newStatus = (KeyStatus)ParameterManager.GetParameter<ReturnToSystemOptionsParameter>().KeyStatus;
                    }

                    // Ask for notes.
                    ViewManager.ShowViewDialog<ViewBrokenLostNotes>("STRING_1375015");
                    // As with the options dialog, a missing notes parameter means the user left
                    // the dialog, so nothing is written.
                    if (!ParameterManager.ExistsParameter<BrokenLostNotesParameter>())
                    {
                        return;
                    }

                    using (var transactionScope = DatabaseManager.GenerateTransactionScope())
                    {
                        notesParameter = ParameterManager.GetParameter<BrokenLostNotesParameter>();

                        electronicKey.Status = newStatus;

                        var statusChangedActions = ServiceLocator.Current.GetService<IStatusChangedActions>();

                        if (isInserted)
                        {
                            // Status history is recorded with the user's notes in both branches;
                            // only the inserted key additionally has its validity and schedule
                            // reset.
                            statusChangedActions.AddStatusChange(electronicKey, DateTime.Now, newStatus, notesParameter.Notes);

                            // Reset validity and schedule for a key back in stock.
                            if (newStatus == KeyStatus.InStock)
                            {
                                electronicKey.ValidityMode = KeyValidityMode.Never;
                                electronicKey.ValidityFrom = null;
                                electronicKey.ValidityTo = null;
                                electronicKey.ScheduleMode = KeyScheduleMode.Standard;
                                electronicKey.ScheduleData = new KeyStandardSchedule();
                            }
                        }
                        else
                        {
                            statusChangedActions.AddStatusChange(electronicKey, DateTime.Now, newStatus, notesParameter.Notes);
                        }

                        if (newStatus == KeyStatus.InStock)
                        {
                            // Zero clears the holder link for a stock key; for example, a Lost key
                            // held by someone and returned as InStock ends with status InStock and
                            // no holder.
                            electronicKey.IDKeyHolder = 0;
                        }

                        // Saved before the key write and the report steps, all still within the
                        // same transaction.
                        ServiceLocator.Current.GetService<IElectronicKeysService>().UpdateElectronicKey(electronicKey);

                        // Write the validity to the key.
                        if (isInserted && newStatus == KeyStatus.InStock)
                        {
                            // Only an inserted key can receive the write; for a key that is not
                            // present only the database is reset.
                            CLIQAPI.Time.SetKeyValidity(CLIQAPIPDPort.Key, KeyValidityMode.Never, null, null);
                        }

                        // A lost key that is back in stock is handed in.
                        if (previousStatus == KeyStatus.Lost && newStatus == KeyStatus.InStock && keyHolder != null)
                        {
                            var handIn = new HandIn();
                            handIn.IDSystem = electronicKey.IDSystem;
                            handIn.CreationDateTime = DateTime.Now;
                            handIn.IDHandOut = electronicKey.IDHandOut;
                            handIn.HandInText = LanguageManager["STRING_1376259"];

                            ServiceLocator.Current.GetService<IHandInActions>().HandInElectronicKey(handIn, false, true);

                            // The report generator takes collections, here each with the single
                            // hand-in and the matching key item.
                            var handIns = new ObservableCollection<HandIn>();
                            var keyItems = new ObservableCollection<PersonKeyItem>();
                            var keyItem = new PersonKeyItem
                            {
                                IDKey = electronicKey.ID,
                                ItemType = KeyList.KeyListItemType.ElectronicKey,
                                KeyName = electronicKey.Name,
                                KeyMarking = electronicKey.Marking,
                                KeyAltMarking = electronicKey.AltMarking
                            };

                            handIns.Add(handIn);
                            keyItems.Add(keyItem);

                            ServiceLocator.Current.GetService<IReportManager>().GenerateHandInReport(handIns, keyItems, keyHolder);
                        }

                        // A broken key that is handed out again gets a hand out report.
                        if (previousStatus == KeyStatus.Broken && newStatus == KeyStatus.HandedOut && keyHolder != null)
                        {
                            // Links back to the key's last hand-in and is passed with one key item
                            // and the former holder to the hand-out report; the three trailing
                            // arguments are null.
                            var handOut = new HandOut();
                            handOut.IDSystem = electronicKey.IDSystem;
                            handOut.CreationDateTime = DateTime.Now;
                            handOut.IDHandIn = electronicKey.IDHandIn;
                            handOut.IDKey = electronicKey.ID;
                            handOut.KeyType = HandOutKeyType.ElectronicKey;
                            handOut.HandOutText = LanguageManager["STRING_1376310"];

                            var handOuts = new ObservableCollection<HandOut>();
                            var keyItems = new ObservableCollection<PersonKeyItem>();
                            var keyItem = new PersonKeyItem
                            {
                                IDKey = electronicKey.ID,
                                ItemType = KeyList.KeyListItemType.ElectronicKey,
                                KeyName = electronicKey.Name,
                                KeyMarking = electronicKey.Marking,
                                KeyAltMarking = electronicKey.AltMarking
                            };

                            handOuts.Add(handOut);
                            keyItems.Add(keyItem);

                            ServiceLocator.Current.GetService<IReportManager>().GenerateHandOutReport(handOuts, keyItems, keyHolder, null, null, null);
                        }

                        // Reached only after all database work and reports succeed.
                        transactionScope.Complete();
                    }
                }

                // Send the lost keys to the controllers.
                if (ServiceLocator.Current.GetService<ICLIQLicenseManager>().IsRemoteLicensed())
                {
                    // Copied into a List so RemoveAll can be used on it. For example, if the
                    // system holds lost key A and the returned key K is now InStock, the list sent
                    // is [A]; if K stays Lost, both are sent.
                    var lostKeys = new List<ElectronicKey>(ServiceLocator.Current.GetService<IElectronicKeysService>().GetLostBrokenElectronicKeysBySystem(electronicKey.IDSystem));
                    // The returned key is removed from the list unless its new status is lost or
                    // broken. Sending an empty list is
                    // allowed, and the call is not awaited.
                    lostKeys.RemoveAll(key => key.ID == electronicKey.ID && electronicKey.Status != KeyStatus.Lost && electronicKey.Status != KeyStatus.Broken);
                    // Sent after the transaction has committed, so the service query above sees
                    // the key's new status.
                    ServiceLocator.Current.GetService<IControllerActions>().SendLostKeysAsync(lostKeys);
                }

            // Generate broadcast for key status change.
            ServiceLocator.Current.GetService<IEventActions>().GenerateElectronicKeyStatusChangeEvent(electronicKey, DateTime.Now,
                ProgramContext.Current.Authentication.AuthenticatedCKey, notesParameter.Notes);

            // Log it.
            LogManager.LogBusiness(new LogBusinessReturnElectronicKeyToSystemMessage(LogManager.GetCurrentUserInformation(),
                        // CLIQ info.
                        new LogBusinessCLIQEntityIDInformation(
                            // AACode.
                            ServiceLocator.Current.GetService<IConfigurationService>().Configuration.AACode.ToLogBusiness(),
                                // System number
                                ProgramContext.Current.System.CurrentSystem.SystemNumber,
                                // FCode.
                                FCode.FromCLIQAPIFCode(electronicKey.CLIQFCode).ToLogBusiness(),
                                // Group code.
                                electronicKey.CLIQGroup,
                                // UID.
                                electronicKey.CLIQUID),
                            // Notes.
                            "STRING_1376367"));

                // The success message and update message follow the broadcast and the business
                // log, so a failure in either shows the failure message instead.
                MessageDialogManager.ShowInformation(LanguageManager["ELECTRONIC_KEY_HAS_BEEN_RETURNED_TO_SYSTEM"]);

                // Send message for key updated.
                MessageManager.Send(new ElectronicKeyUpdatedMessage(electronicKey));
            }
            catch (Exception e)
            {
                // Exceptions are logged and reported to the user but not rethrown, so callers
                // never see a failure of this action.
                LogManager.LogException(e);

                MessageDialogManager.ShowInformation(LanguageManager["ELECTRONIC_KEY_RETURN_TO_SYSTEM_FAILED"]);
            }
        }
    }
}
