/*
 * Marks an electronic key as broken, taking the operator through a series of dialogs and then
 * doing the work in a progress view. The steps run in order: confirm the action, authenticate the
 * current C-key, optionally choose and insert a replacement key with copy options, and collect
 * notes. Each dialog reports its result back through ParameterManager, and a missing parameter
 * ends the flow. After the progress view, the method may send lost keys to controllers, records a
 * status event and a business log entry, confirms to the user, and broadcasts update messages.
 */
using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.Managers.Logs;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Keys;
using ElvoTor.Managers.MessageDialogs.Types;
using ElvoTor.Messages.KeyLines;
using ElvoTor.Messages.Lockchart;
using ElvoTor.Parameters.KeyBrokenLost;
using ElvoTor.Parameters.Keys;
using ElvoTor.Types;
using ElvoTor.Types.HandOutIn;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Keys;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils;
using ElvoTor.Utils.Keys;
using ElvoTor.Views.KeyBrokenLost;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using SqlCommand = System.Data.SqlClient.SqlCommand;
using ElvoTor.Managers.License.Interfaces;
using ElvoTor.Types.Authentication;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.CLIQ.CLIQObjects;
using MessageBox = System.Windows.MessageBox;

namespace ElvoTor.Actions
{
    public partial class ElectronicKeyActions : ActionsBase, IElectronicKeyActions
    {
        public void MarkKeyAsBroken(ElectronicKey electronicKey)
        {
            try
            {
                ICLIQAPIActions cliqApiActions = ServiceLocator.Current.GetService<ICLIQAPIActions>();
                // Which confirmation text is shown depends on whether the key is currently in the
                // Key port, but both branches need a Yes to continue.
                bool keyInserted = cliqApiActions.CheckIfElectronicKeyInserted(CLIQAPIPDPort.Key, electronicKey, true);
                if (!keyInserted)
                {
                    MessageDialogButtonType messageDialogButtonType = MessageDialogManager.ShowQuestion_No_Yes(LanguageManager[E.l211502616fab9e1f02898992aa0b7485.l90515ea75badbef8a32e05b4aa322935()]);

                    if (messageDialogButtonType != MessageDialogButtonType.Yes)
                    {
                        return;
                    }
                }
                else
                {
                    MessageDialogButtonType messageDialogButtonType = MessageDialogManager.ShowQuestion_No_Yes(LanguageManager[E.l211502616fab9e1f02898992aa0b7485.l79d7ae3d2b397e235eeed769ff6d970b()]);

                    if (messageDialogButtonType != MessageDialogButtonType.Yes)
                    {
                        return;
                    }
                }

                // Any authentication result other than Authenticated ends the flow silently,
                // before anything has changed.
                if (ServiceLocator.Current.GetService<IAuthenticationActions>().AuthenticateCurrentCKey(CLIQAPIPDPort.SystemKey, false) != 
                    CLIQAPICKeyAuthenticationResult.Authenticated)
                {
                    return;
                }

                BrokenLostNotesParameter notesParameter;
                // These defaults are what SetElectronicKeyAsBroken receives when the key is not
                // programmed or no replacement is chosen: all copy flags false, no new key and
                // newKeyInserted false.
                bool copyAccesses = false;
                bool copyValidity = false;
                bool copySchedule = false;
                bool copyKeyHolder = false;
                bool replaceKey = false;
                bool newKeyInserted = false;
                ElectronicKey electronicKeyNew = null;
                ElectronicKeyUtils electronicKeyUtils = new ElectronicKeyUtils();

                // A replacement is only offered for a programmed key; otherwise the flow goes
                // straight to the notes dialog.
                if (electronicKeyUtils.IsProgrammed(electronicKey))
                {
                    MessageDialogButtonType messageDialogButtonType = MessageDialogManager.ShowQuestion_No_Yes(LanguageManager[E.l211502616fab9e1f02898992aa0b7485.l8e9dc0e970a26c273df4a5c799a16e00()]);

                    if (messageDialogButtonType == MessageDialogButtonType.Yes)
                    {
                        replaceKey = true;

                        // The setup parameter gives the list dialog the broken key and a title,
                        // and the dialog's choice comes back as a SelectedBrokenLostKeyParameter.
                        ParameterManager.AddParameter(new SetupBrokenLostKeyListParameter(electronicKey, LanguageManager[E.l211502616fab9e1f02898992aa0b7485.l8af960a49a6ed54e8c5ce0531f5b6dfb()], JobCarrier.CKey, 0));

                        ViewManager.ShowViewDialog<ViewSelectBrokenLostKeyList>(E.l211502616fab9e1f02898992aa0b7485.l639c4a8898029a8184915fc211562c61());

                        // If that parameter is absent, the list dialog was left without a choice,
                        // and the whole action is abandoned.
                        if (!ParameterManager.ExistsParameter<SelectedBrokenLostKeyParameter>())
                        {
                            return;
                        }

                        SelectedBrokenLostKeyParameter parameter = ParameterManager.GetParameter<SelectedBrokenLostKeyParameter>();

                        electronicKeyNew = parameter.ElectronicKey;

                        if (electronicKeyNew == null)
                        {
                            return;
                        }

                        // The options dialog is set up with the old key, and it reports which data
                        // to copy to the replacement through BrokenLostOptionsParameter.
                        ParameterManager.AddParameter(new SetupBrokenLostOptionsParameter(electronicKey));

                        ViewManager.ShowViewDialog<ViewSelectBrokenLostOptions>(E.l211502616fab9e1f02898992aa0b7485.ld7be2d168ceadb5ec20577798f696a4b());

                        if (!ParameterManager.ExistsParameter<BrokenLostOptionsParameter>())
                        {
                            return;
                        }

                        BrokenLostOptionsParameter brokenLostOptionsParameter = ParameterManager.GetParameter<BrokenLostOptionsParameter>();

                        copyAccesses = brokenLostOptionsParameter.CopyAccesses;
                        copyValidity = brokenLostOptionsParameter.CopyValidity;
                        copySchedule = brokenLostOptionsParameter.CopySchedule;
                        copyKeyHolder = brokenLostOptionsParameter.CopyKeyHolder;
                    }

                    // Only a replacement chosen here gets an insertion check, so electronicKeyNew
                    // is known to be non-null inside this block.
                    if (replaceKey)
                    {
                        newKeyInserted = cliqApiActions.CheckIfElectronicKeyInserted(CLIQAPIPDPort.Key, electronicKeyNew, true);
                        
                        // Yes re-checks the port, this time with false as the last argument. No
                        // breaks out with newKeyInserted still false, so the broken marking goes
                        // on without the new key inserted. Cancel shows a message and stops the
                        // whole action.
                        while (!newKeyInserted)
                        {
                            MessageDialogButtonType answer = MessageDialogManager.ShowInformation_No_Cancel_Yes(LanguageManager[E.l211502616fab9e1f02898992aa0b7485.l85cc8c73386beda59eac9f0d64b506b7()]);

                            if (answer == MessageDialogButtonType.Yes)
                            {
                                newKeyInserted = cliqApiActions.CheckIfElectronicKeyInserted(CLIQAPIPDPort.Key, electronicKeyNew, false);
                                continue;
                            }

                            if (answer != MessageDialogButtonType.Cancel)
                            {
                                break;
                            }

                            MessageDialogManager.ShowInformation(LanguageManager[E.l211502616fab9e1f02898992aa0b7485.l8819d264905ac20ebbc5329894c40281()]);

                            return;
                        }
                    }
                }

                // The notes dialog is shown on both paths, with or without a replacement. Leaving
                // it without a BrokenLostNotesParameter cancels the action, even after a
                // replacement has been chosen.
                ViewManager.ShowViewDialog<ViewBrokenLostNotes>( E.l211502616fab9e1f02898992aa0b7485.lf266822f1eff14e62f3cc300e173c0c4());

                if (!ParameterManager.ExistsParameter<BrokenLostNotesParameter>())
                {
                    return;
                }

                notesParameter = ParameterManager.GetParameter<BrokenLostNotesParameter>();

                // The work runs in a progress view under the SetElectronicKeyAsBroken task id. The
                // lambda captures the copy flags, the new key and the notes as they are at this
                // point. With copyKeyHolder the replacement is handed out to the same holder, and its
                // hand-out report is printed after the confirmation dialog.
                ProgressViewActions.ShowProgressView(ViewProgressTaskIDs.SetElectronicKeyAsBroken, LanguageManager[E.l211502616fab9e1f02898992aa0b7485.l86eee247d584c4c0c655fc77911973aa()], false,
                    LanguageManager[E.l211502616fab9e1f02898992aa0b7485.l6eaa0df2b047fc9179ed764df53996eb()],
                    () => SetElectronicKeyAsBroken(electronicKey, electronicKeyNew, copyAccesses, copyValidity, copySchedule, copyKeyHolder, notesParameter, newKeyInserted),
                    true);

                // The lost and broken keys of the key's system are sent to controllers only when a
                // remote license is present.
                if (ServiceLocator.Current.GetService<ICLIQLicenseManager>().IsRemoteLicensed())
                {
                    List<ElectronicKey> electronicKeys = new List<ElectronicKey>(ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.IElectronicKeysService>().GetLostBrokenElectronicKeysBySystem(electronicKey.IDSystem));

                    if (electronicKeys.Exists((lostKey => lostKey.ID == electronicKey.ID)))
                    {
                        electronicKeys.Add(electronicKey);
                    }

                    // The send returns a task that this method stores but never awaits, so the
                    // code below runs while the send may still be in progress.
                    Task<bool> sendLostKeysTask = ServiceLocator.Current.GetService<IControllerActions>().SendLostKeysAsync(new List<ElectronicKey>(electronicKeys));
                }

                // The event carries the current time, the C-key authenticated earlier and the
                // notes typed in the notes dialog.
                ServiceLocator.Current.GetService<IEventActions>().GenerateElectronicKeyStatusChangeEvent(electronicKey, DateTime.Now, ProgramContext.Current.Authentication.AuthenticatedCKey, notesParameter.Notes);

                // Log Business

                LogManager.LogBusiness(new LogBusinessSetElectronicKeyAsBrokenMessage(LogManager.GetCurrentUserInformation(),
                    new LogBusinessCLIQEntityIDInformation(ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.IConfigurationService>().Configuration.AACode.ToLogBusiness(),
                    ProgramContext.Current.System.CurrentSystem.SystemNumber, FCode.FromCLIQAPIFCode(electronicKey.CLIQFCode).ToLogBusiness(), electronicKey.CLIQGroup, electronicKey.CLIQUID), $"Old Value = NOT_BROKEN_LOST, New Value = {KeyStatus.Broken}"));

                // The success message only appears if none of the steps above threw. Any exception
                // goes to the catch block instead.
                MessageDialogManager.ShowInformation(LanguageManager[E.l211502616fab9e1f02898992aa0b7485.l2b476a652de0a936ba0bc84ecbbf8aef()]);

                if (copyKeyHolder)
                {
                    // copyKeyHolder can only be true after the replacement branch, so
                    // electronicKeyNew is not null at this point.
                    PrintHandOutReport(electronicKeyNew);
                }

                // Listeners are told about the old key every time. They are told about the new key
                // only when a replacement was chosen.
                MessageManager.Send(new ElectronicKeyUpdatedMessage(electronicKey));

                if (electronicKeyNew != null)
                {
                    MessageManager.Send(new ElectronicKeyUpdatedMessage(electronicKeyNew));
                }

                // Asks for focus to return to the lockchart after the dialogs have closed.
                MessageManager.Send(new FocusToLockchartRequestMessage());
            }
            catch (Exception ex)
            {
                // Any failure ends up here, so it is logged and a generic message is shown. Steps
                // that finished before the exception, such as events or sends already started, are
                // not rolled back.
                LogManager.LogException(ex);

                MessageDialogManager.ShowInformation(LanguageManager[E.l211502616fab9e1f02898992aa0b7485.l2733d820c7d37e78bb2e7c806c0ce158()]);
            }
        }
    }
}
