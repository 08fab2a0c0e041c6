/*
 * Handles user actions on CKeys by combining modal views, CLIQ API calls on PD ports and database
 * services. Views and callers pass data through ParameterManager: a view is opened with
 * ShowViewDialog, and a typed parameter left behind means the user confirmed, while no parameter
 * means cancel. The PIN reset and change flows loop on their dialog, putting the entered parameter
 * back before each retry, and check the PD link and the inserted key again after every dialog.
 * Status changes to broken, lost or returned run their database steps inside one TransactionScope,
 * then write a business log entry and send a CKeyUpdatedMessage. DisableCKey and ShowResetPIN are
 * also called from inside other methods here.
 */
using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Types.CLIQ;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.CKeys;
using ElvoTor.Managers;
using ElvoTor.Managers.Logs.Types;
using ElvoTor.Managers.MessageDialogs.Types;
using ElvoTor.Messages.CKeys;
using ElvoTor.Parameters.CKey;
using ElvoTor.Parameters.KeyBrokenLost;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.CKeys;
using ElvoTor.Types.Jobs;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Exceptions;
using ElvoTor.Utils.Security;
using ElvoTor.Views.CKeys;
using ElvoTor.Views.KeyBrokenLost;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Transactions;

namespace ElvoTor.Actions
{
    /// <summary>
    /// Actions class to manage <see cref="CKey"/>s.
    /// </summary>
    public class CKeyActions : ActionsBase, ICKeyActions
    {
        #region Constructors
        /// <summary>
        /// Actions class constructor.
        /// </summary>
        public CKeyActions()
        {
        }
        #endregion Constructors

        #region ICKeysActions implementation
        /// <summary>
        /// Show <see cref="CKey"/>' context menu.
        /// </summary>
        public void ShowContextMenu()
        {
            // Opens the dialog registered under the view's type name; nameof keeps that key in
            // step if the view class is renamed.
            ViewContextMenuCKey view = ViewManager.ShowViewDialog<ViewContextMenuCKey>(nameof(ViewContextMenuCKey));
        }

        /// <summary>
        /// Show the card of a <see cref="CKey"/>.
        /// </summary>
        public void ShowCard()
        {
            ViewCKeyCard view = ViewManager.ShowViewDialog<ViewCKeyCard>(nameof(ViewCKeyCard));
        }

        /// <summary>
        /// Show lockchart of <see cref="CKey"/>.
        /// </summary>
        public void ShowLockchart()
        {
            Views.Lockchart.ViewLockchartCKeys view = ViewManager.ShowViewDialog<Views.Lockchart.ViewLockchartCKeys>(nameof(Views.Lockchart.ViewLockchartCKeys));
        }

        /// <summary>
        /// Show a view to reset the <see cref="CKey"/> PIN (using the PUK).
        /// </summary>
        /// <param name="pdPort">PD port.</param>
        /// <param name="cKeyIdentity">The identity of the new key to be reset.</param>
        /// <param name="isApproverCKey">
        /// True if the PUK will be get from Master Key and no authentication is required
        /// (approver chip authentication).
        /// </param>
        /// <returns>True if the <see cref="CKey"/> has been reset. False otherwise.</returns>
        public bool ShowResetPIN(CLIQAPIPDPort pdPort, CLIQAPIElementIdentity cKeyIdentity, bool isApproverCKey)
        {
            // Two sets of checks surround the dialog. One runs before it, so no PUK is asked for
            // when no usable key is in the port. The other runs after it, because the port and the
            // key can change while the modal dialog is open.
            IAuthenticationActions authenticationActions = ServiceLocator.Current.GetService<IAuthenticationActions>();
            ILocalPDActions localPDActions = ServiceLocator.Current.GetService<ILocalPDActions>();
            // The local PD link is set up first; if that fails the method returns false without
            // opening any view.
            if (!localPDActions.SetupLocalPDComunication())
            {
                return false;
            }

            // With a session, the key in pdPort must be the session's own key, unless
            // isApproverCKey is true, in which case no inserted-key check is made at all. With no
            // session, any CKey in the port passes, whatever isApproverCKey is.
            if (ProgramContext.Current.Authentication.AuthenticatedCKey != null)
            {
                if (!isApproverCKey)
                {
                // Check if same authenticated CKey (Master Key) is in PD port
                if (!authenticationActions.IsAuthenticatedCKeyInserted(pdPort))
                {
                    return false;
                }
            }
            }
            else
            {
                if (!authenticationActions.IsCKeyInserted(pdPort))
                {
                    return false;
                }
            }

            ICLIQAPIActions cliqApiActions = ServiceLocator.Current.GetService<ICLIQAPIActions>();

            // The loop ends with true only once the new PIN is set. It returns false on cancel, a
            // failed PD setup, a failed key check or a disabled PUK. A wrong PUK, another
            // authentication error or a failed SetPIN shows a message and opens the dialog again.
            while (true)
            {
                ViewResetCKeyPIN view = ViewManager.ShowViewDialog<ViewResetCKeyPIN>(nameof(ViewResetCKeyPIN));
                // A missing ResetCKeyPINParameter means the user closed the dialog without
                // confirming. Every failure path below puts the parameter back with AddParameter
                // before the dialog is shown again.
                if (!ParameterManager.ExistsParameter<ResetCKeyPINParameter>())
                {
                    return false;
                }
                ResetCKeyPINParameter parameter = ParameterManager.GetParameter<ResetCKeyPINParameter>();

                // Checked again after the dialog with the same rules as before the loop, since the
                // key or the PD link may have changed while the dialog was open.
                if (!localPDActions.SetupLocalPDComunication())
                {
                    return false;
                }

                if (ProgramContext.Current.Authentication.AuthenticatedCKey != null)
                {
                    if (!isApproverCKey)
                    {
                    // Check if same authenticated CKey (Master Key) is in PD port
                    if (!authenticationActions.IsAuthenticatedCKeyInserted(pdPort))
                    {
                        return false;
                    }
                }
                }
                else
                {
                    if (!authenticationActions.IsCKeyInserted(pdPort))
                    {
                        return false;
                    }
                }

                // PUK authentication
                CLIQAPICKeyAuthenticationResult authenticationResult = CLIQAPI.Authentication.AuthenticateCKey(pdPort, parameter.PUK);
                // Without approver mode the session's registered PIN is cleared right after the
                // PUK attempt, whatever its result. It is registered again only when SetPIN
                // succeeds, so a failed attempt leaves the session with no registered PIN. In
                // approver mode the session's authentication is left as it was.
                if (!isApproverCKey)
                {
                    // Clear authentication
                    ServiceLocator.Current.GetService<Managers.CKeySessions.Interfaces.ICKeySessionManager>().ClearAuthentication();
                }

                if (authenticationResult == CLIQAPICKeyAuthenticationResult.Authenticated)
                {
                    // Set new PIN
                    if (cliqApiActions.SetPIN(pdPort, parameter.NewPIN))
                    {
                        // Approver mode also skips re-registration, matching the
                        // ClearAuthentication it skipped above.
                        if(!isApproverCKey)
                        {
                            // Register authentication with new PIN
                            ServiceLocator.Current.GetService<Managers.CKeySessions.Interfaces.ICKeySessionManager>().RegisterAuthentication(parameter.NewPIN);
                        }

                        // Unlock CKey
                        ICKeysService cKeysService = ServiceLocator.Current.GetService<ICKeysService>();
                        // The database record is found through the key's CLIQ identity. MKS
                        // selects the system by its system number, then Group and UID pick the key
                        // within that system's ID. Unlocking the record makes a key locked after a
                        // blocked PIN (see ShowChangePIN) usable again.
                        SystemData system = ServiceLocator.Current.GetService<ISystemsService>().GetSystemInDatabaseBySystemNumber(cKeyIdentity.MKS);
                        CKey cKeyDb = cKeysService.GetCKeyInDatabaseByCLIQOIdentity(system.ID, cKeyIdentity.Group, cKeyIdentity.UID);
                        cKeysService.UnlockCKey(cKeyDb);
                        MessageDialogManager.ShowInformation(LanguageManager[nameof(CKeyActions_Strings.CKeyPINReset)]);
                        return true;
                    }
                    else
                    {
                        // A failed SetPIN is logged and reported. The parameter is restored so the
                        // next pass of the loop gets it back.
                        LogManager.LogError(nameof(CKeyActions_Strings.ErrorSettingCKeyPIN));
                        MessageDialogManager.ShowInformation(LanguageManager[nameof(CKeyActions_Strings.ErrorSettingCKeyPINMessage)]);
                        ParameterManager.AddParameter(parameter);
                    }
                }
                else
                {
                    // Restored before the result is inspected, so each branch that loops again
                    // finds the parameter in ParameterManager.
                    ParameterManager.AddParameter(parameter);

                    if (authenticationResult == CLIQAPICKeyAuthenticationResult.InvalidPUK)
                    {
                        MessageDialogManager.ShowInformation(LanguageManager[nameof(ChangeCKeyPIN_Strings.InvalidPUK)]);
                    }
                    else if (authenticationResult == CLIQAPICKeyAuthenticationResult.PUKDisabled)
                    {
                        MessageDialogManager.ShowInformation(LanguageManager[nameof(ChangeCKeyPIN_Strings.PUKDisabled)]);
                        // A disabled PUK ends the reset. DisableCKey gets the session's
                        // authenticated key; given null, it reads the key's identity from the
                        // SystemKey port and looks up its record instead.
                        DisableCKey(ProgramContext.Current.Authentication.AuthenticatedCKey);
                        return false;
                    }
                    else
                    {
                        MessageDialogManager.ShowInformation(LanguageManager[nameof(ChangeCKeyPIN_Strings.PUKAuthenticationError)]);
                    }
                }
            }
        }

        /// <summary>
        /// Show a view to reset the <see cref="CKey"/> PIN (using the PUK).
        /// </summary>
        /// <param name="pdPort">PD port.</param>
        /// <param name="cKeyIdentity">The identity of the new key to be reset.</param>
        /// <param name="kswid">KSWID of the master key inserted.</param>
        /// <returns>True if the <see cref="CKey"/> has been reset. False otherwise.</returns>
        public bool ShowResetPIN(CLIQAPIPDPort pdPort, CLIQAPIElementIdentity cKeyIdentity, ProtectedBytes kswid)
        {
            // Same flow as the overload taking isApproverCKey, with three differences. The
            // inserted-key check has no approver bypass, the PUK is checked together with the
            // given master key KSWID, and the new PIN is written through the SystemKey port rather
            // than pdPort. The session's authentication is always cleared after the PUK attempt
            // and registered again with the new PIN on success.
            IAuthenticationActions authenticationActions = ServiceLocator.Current.GetService<IAuthenticationActions>();
            ILocalPDActions localPDActions = ServiceLocator.Current.GetService<ILocalPDActions>();
            if (!localPDActions.SetupLocalPDComunication())
            {
                return false;
            }

            // With a session, the key in pdPort must be the session's own key; with none, any
            // inserted CKey is accepted.
            if (ProgramContext.Current.Authentication.AuthenticatedCKey != null)
            {
                // Check if same authenticated CKey (Master Key) is in PD port
                if (!authenticationActions.IsAuthenticatedCKeyInserted(pdPort))
                {
                    return false;
                }
            }
            else
            {
                if (!authenticationActions.IsCKeyInserted(pdPort))
                {
                    return false;
                }
            }

            ICLIQAPIActions cliqApiActions = ServiceLocator.Current.GetService<ICLIQAPIActions>();

            // Ends with true once the PIN is set. Ends with false on cancel, a failed check or a
            // disabled PUK. Any other failure shows a message and loops.
            while (true)
            {
                ViewResetCKeyPIN view = ViewManager.ShowViewDialog<ViewResetCKeyPIN>(nameof(ViewResetCKeyPIN));
                // No parameter means the dialog was cancelled; nothing has been sent to the key
                // yet at this point.
                if (!ParameterManager.ExistsParameter<ResetCKeyPINParameter>())
                {
                    return false;
                }
                ResetCKeyPINParameter parameter = ParameterManager.GetParameter<ResetCKeyPINParameter>();

                // Checks repeated after the modal dialog, with the same rules as before the loop.
                if (!localPDActions.SetupLocalPDComunication())
                {
                    return false;
                }

                if (ProgramContext.Current.Authentication.AuthenticatedCKey != null)
                {
                    // Check if same authenticated CKey (Master Key) is in PD port
                    if (!authenticationActions.IsAuthenticatedCKeyInserted(pdPort))
                    {
                        return false;
                    }
                }
                else
                {
                    if (!authenticationActions.IsCKeyInserted(pdPort))
                    {
                        return false;
                    }
                }

                // PUK authentication
                CLIQAPICKeyAuthenticationResult authenticationResult = CLIQAPI.Authentication.AuthenticateCKey(pdPort, parameter.PUK, kswid);
                // Clear authentication
                ServiceLocator.Current.GetService<Managers.CKeySessions.Interfaces.ICKeySessionManager>().ClearAuthentication();

                // Session authentication was cleared just before this whatever the result. Every
                // exit except success therefore leaves the session with no registered PIN.
                if (authenticationResult == CLIQAPICKeyAuthenticationResult.Authenticated)
                {
                    // Set new PIN
                    if (cliqApiActions.SetPIN(CLIQAPIPDPort.SystemKey, parameter.NewPIN))
                    {
                        // Register authentication with new PIN
                        ServiceLocator.Current.GetService<Managers.CKeySessions.Interfaces.ICKeySessionManager>().RegisterAuthentication(parameter.NewPIN);

                        // Unlock CKey
                        ICKeysService cKeysService = ServiceLocator.Current.GetService<ICKeysService>();
                        // Same lookup as in the other overload: system by MKS number, then the key
                        // by Group and UID, and the record is unlocked.
                        SystemData system = ServiceLocator.Current.GetService<ISystemsService>().GetSystemInDatabaseBySystemNumber(cKeyIdentity.MKS);
                        CKey cKeyDb = cKeysService.GetCKeyInDatabaseByCLIQOIdentity(system.ID, cKeyIdentity.Group, cKeyIdentity.UID);
                        cKeysService.UnlockCKey(cKeyDb);
                        MessageDialogManager.ShowInformation(LanguageManager[nameof(CKeyActions_Strings.CKeyPINReset)]);
                        return true;
                    }
                    else
                    {
                        // The failure is logged and shown, and the parameter is restored for the
                        // next dialog.
                        LogManager.LogError(nameof(CKeyActions_Strings.ErrorSettingCKeyPIN));
                        MessageDialogManager.ShowInformation(LanguageManager[nameof(CKeyActions_Strings.ErrorSettingCKeyPINMessage)]);
                        ParameterManager.AddParameter(parameter);
                    }
                }
                else
                {
                    // Restored before branching, so the branches that loop again get it back.
                    ParameterManager.AddParameter(parameter);

                    if (authenticationResult == CLIQAPICKeyAuthenticationResult.InvalidPUK)
                    {
                        MessageDialogManager.ShowInformation(LanguageManager[nameof(ChangeCKeyPIN_Strings.InvalidPUK)]);
                    }
                    else if (authenticationResult == CLIQAPICKeyAuthenticationResult.PUKDisabled)
                    {
                        MessageDialogManager.ShowInformation(LanguageManager[nameof(ChangeCKeyPIN_Strings.PUKDisabled)]);
                        // The session's authenticated key is disabled; if there is no session,
                        // DisableCKey resolves the key from the SystemKey port.
                        DisableCKey(ProgramContext.Current.Authentication.AuthenticatedCKey);
                        return false;
                    }
                    else
                    {
                        MessageDialogManager.ShowInformation(LanguageManager[nameof(ChangeCKeyPIN_Strings.PUKAuthenticationError)]);
                    }
                }
            }
        }

        /// <summary>
        /// Show a view to change the <see cref="CKey"/> PIN.
        /// </summary>
        /// <param name="pdPort">PD port.</param>
        public void ShowChangePIN(CLIQAPIPDPort pdPort)
        {
            // The whole flow sits in a try so that any exception ends it with ChangeCKeyPINError
            // and a log entry. A CustomException first shows its own user text as a separate error
            // dialog.
            try
            {
                IAuthenticationActions authenticationActions = ServiceLocator.Current.GetService<IAuthenticationActions>();
                ILocalPDActions localPDActions = ServiceLocator.Current.GetService<ILocalPDActions>();
                // Unlike ShowResetPIN there is no branch for a missing session. The inserted-key
                // check always compares with the session's authenticated key, both before and
                // after the dialog.
                if (!localPDActions.SetupLocalPDComunication())
                {
                    return;
                }

                // Check if same authenticated CKey (Master Key) is in PD port
                if (!authenticationActions.IsAuthenticatedCKeyInserted(pdPort))
                {
                    return;
                }

                ICLIQAPIActions cliqApiActions = ServiceLocator.Current.GetService<ICLIQAPIActions>();

                // Ends on success, cancel, a failed check, a missing key identity or the end of
                // the PIN-blocked path. A wrong PIN, another authentication error or a failed
                // SetPIN shows a message and loops.
                while (true)
                {
                    ViewChangeCKeyPIN view = ViewManager.ShowViewDialog<ViewChangeCKeyPIN>(nameof(ViewChangeCKeyPIN));
                    // A missing ChangeCKeyPINParameter means the dialog was cancelled.
                    if (!ParameterManager.ExistsParameter<ChangeCKeyPINParameter>())
                    {
                        return;
                    }
                    ChangeCKeyPINParameter parameter = ParameterManager.GetParameter<ChangeCKeyPINParameter>();

                    // Checked again, since the modal dialog may have been open while the key was
                    // removed.
                    if (!localPDActions.SetupLocalPDComunication())
                    {
                        return;
                    }

                    // Check if same authenticated CKey (Master Key) is in PD port
                    if (!authenticationActions.IsAuthenticatedCKeyInserted(pdPort))
                    {
                        return;
                    }

                    // The identity is read from the SystemKey port, not pdPort. Later it is only
                    // handed to ShowResetPIN on the PIN-blocked path, where it selects the
                    // database record to unlock; if it cannot be read, the change stops here.
                    CLIQAPIElementIdentity cKeyIdentity = cliqApiActions.GetElementIdentity(CLIQAPIPDPort.SystemKey);
                    if (cKeyIdentity == null)
                    {
                        MessageDialogManager.ShowInformation(LanguageManager[nameof(CKeyActions_Strings.CKeyNotConnected)]);
                        return;
                    }

                    // Current PIN authentication
                    CLIQAPICKeyAuthenticationResult authenticationResult = CLIQAPI.Authentication.AuthenticateCKey(pdPort, parameter.CurrentPIN);
                    // Clear authentication
                    ServiceLocator.Current.GetService<Managers.CKeySessions.Interfaces.ICKeySessionManager>().ClearAuthentication();

                    // The current PIN is checked on pdPort, but the new PIN is written through
                    // SystemKey. The session's authentication is registered again only after a
                    // successful write.
                    if (authenticationResult == CLIQAPICKeyAuthenticationResult.Authenticated)
                    {
                        // Set new PIN
                        if (cliqApiActions.SetPIN(CLIQAPIPDPort.SystemKey, parameter.NewPIN))
                        {
                            // Register authentication with new PIN
                            ServiceLocator.Current.GetService<Managers.CKeySessions.Interfaces.ICKeySessionManager>().RegisterAuthentication(parameter.NewPIN);

                            MessageDialogManager.ShowInformation(LanguageManager[nameof(ChangeCKeyPIN_Strings.CKeyPINChanged)]);
                            return;
                        }
                        else
                        {
                            // Logged and shown; the parameter is restored and the dialog opens
                            // again.
                            LogManager.LogError(nameof(CKeyActions_Strings.ErrorSettingCKeyPIN));
                            MessageDialogManager.ShowInformation(LanguageManager[nameof(CKeyActions_Strings.ErrorSettingCKeyPINMessage)]);
                            ParameterManager.AddParameter(parameter);
                        }
                    }
                    else
                    {
                        // Restored before branching, so both branches that loop again get it back.
                        ParameterManager.AddParameter(parameter);

                        if (authenticationResult == CLIQAPICKeyAuthenticationResult.InvalidPIN)
                        {
                            MessageDialogManager.ShowInformation(LanguageManager[nameof(ChangeCKeyPIN_Strings.InvalidPIN)]);
                        }
                        else if (authenticationResult == CLIQAPICKeyAuthenticationResult.PINBlocked)
                        {
                            // A blocked PIN first locks the session key's database record, then
                            // moves to the PUK reset with isApproverCKey false. ShowResetPIN
                            // unlocks the record when it succeeds; if it is cancelled or fails,
                            // the record stays locked.
                            CKey cKey = ProgramContext.Current.Authentication.AuthenticatedCKey;
                            ICKeysService cKeysService = ServiceLocator.Current.GetService<ICKeysService>();
                            cKeysService.LockCKey(cKey);

                            MessageDialogManager.ShowInformation(LanguageManager[nameof(ChangeCKeyPIN_Strings.PINBlocked)]);
                            // Example: a session key whose PIN is blocked here is reset through
                            // pdPort using its PUK. ShowResetPIN then finds the record through the
                            // MKS, Group and UID read from SystemKey above.
                            bool result = ShowResetPIN(pdPort, cKeyIdentity, false);
                            if (!result)
                            {
                                return;
                            }
                                
                            // After a successful reset the user sees CKeyPINReset from inside
                            // ShowResetPIN and then CKeyPINChanged here.
                            MessageDialogManager.ShowInformation(LanguageManager[nameof(ChangeCKeyPIN_Strings.CKeyPINChanged)]);
                            return;
                        }
                        else
                        {
                            // Any other authentication result shows a generic error, and the loop
                            // opens the dialog again.
                            MessageDialogManager.ShowInformation(LanguageManager[nameof(ChangeCKeyPIN_Strings.PINAuthenticationError)]);
                        }
                    }
                }
            }
            catch (CustomException cex)
            {
                // The exception's own text comes first, then the general error for the PIN change.
                MessageDialogManager.ShowError(cex.ToUserText());
                MessageDialogManager.ShowError(LanguageManager[nameof(CKeyActions_Strings.ChangeCKeyPINError)]);
                LogManager.LogException(cex);
            }
            catch (Exception ex)
            {
                // Any other exception shows only the general error text.
                MessageDialogManager.ShowError(LanguageManager[nameof(CKeyActions_Strings.ChangeCKeyPINError)]);
                LogManager.LogException(ex);
            }
        }

        /// <summary>
        /// Mark a key <see cref="CKey"/> as disabled.
        /// </summary>
        /// <param name="cKey"></param>
        public void DisableCKey(CKey cKey)
        {
            // Get services
            ICKeysService cKeysService = ServiceLocator.Current.GetService<ICKeysService>();

            // Marks the key disabled in the key database and in the CLIQ API system-key store. It
            // may then send AuthenticatedCKeyDisabledMessage. Errors are logged and shown, not
            // thrown.
            try
            {
                // A null key means the key to disable is the one in the SystemKey port. Its
                // identity is read from the hardware and turned into the database record through
                // the MKS system number, then Group and UID.
                if (cKey == null)
                {
                    // Get system
                    CLIQAPIElementIdentity cliqApiCKeyIdentity = CLIQAPI.Information.ReadElementIdentity(CLIQAPIPDPort.SystemKey);
                    SystemData system = ServiceLocator.Current.GetService<ISystemsService>().GetSystemInDatabaseBySystemNumber(cliqApiCKeyIdentity.MKS);

                    cKey = cKeysService.GetCKeyInDatabaseByCLIQOIdentity(system.ID, cliqApiCKeyIdentity.Group, cliqApiCKeyIdentity.UID);
                }

                // Disable current chip
                cKeysService.DisableCKey(cKey);
                // The system-key store is told by system ID, group and UID, all taken from the
                // database record, after the database update has run.
                ServiceLocator.Current.GetService<ICLIQAPISystemKeys>().DisableSystemKey(cKey.IDSystem, cKey.CLIQGroup, cKey.CLIQUID);

                // Only disabling the session's own key ends the session.
                if (ProgramContext.Current.Authentication.AuthenticatedCKey == null || ProgramContext.Current.Authentication.AuthenticatedCKey.ID == cKey.ID)
                    MessageManager.Process<AuthenticatedCKeyDisabledMessage>(new AuthenticatedCKeyDisabledMessage());
            }
            catch (CustomException cex)
            {
                // CustomException shows its own user text; other exceptions show
                // ErrorDisablingCKey.
                LogManager.LogException(cex);
                MessageDialogManager.ShowError(cex.ToUserText());
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
                MessageDialogManager.ShowError(LanguageManager[nameof(CKeyActions_Strings.ErrorDisablingCKey)]);
            }
        }

        /// <summary>
        /// Mark a key <see cref="CKey"/> as broken.
        /// </summary>
        /// <param name="cKey"></param>
        public void MarkCKeyAsBroken(CKey cKey)
        {
            // Get services
            ICylinderJobsService cylinderJobsService = ServiceLocator.Current.GetService<ICylinderJobsService>();
            // Services are fetched before the try, so a failed lookup here is not caught by the
            // handler below.
            ICKeyTasksService cKeyTasksService = ServiceLocator.Current.GetService<ICKeyTasksService>();
            ICKeysService cKeysService = ServiceLocator.Current.GetService<ICKeysService>();

            // Master and Replacement keys are skipped with no message. The session's own key is
            // refused with a message. Everything else needs a Yes and then notes.
            try
            {
                // Do not mark Master Keys as broken
                if (cKey.Type == CKeyType.Master)
                {
                    return;
                }

                // Do not mark Replacement Keys as broken
                if (cKey.Type == CKeyType.Replacement)
                {
                    return;
                }

                // Do not mark authenticated CKey of session as broken
                if (cKey.ID == ProgramContext.Current.Authentication.AuthenticatedCKey.ID)
                {
                    // The check compares database IDs, so another record for the same hardware
                    // would not be caught here.
                    MessageDialogManager.ShowInformation(LanguageManager[nameof(CKeyActions_Strings.CannotMarkAuthenticatedCKeyAsBroken)]);
                    return;
                }

                // Mark CKey as broken question
                if (MessageDialogManager.ShowQuestion_No_Yes(LanguageManager[nameof(CKeyActions_Strings.AreYouSureToMarkCKeyAsBroken)]) == MessageDialogButtonType.Yes)
                {
                    // Show view to add Broken/Lost notes
                    ViewBrokenLostNotes viewBrokenLostNotes = ViewManager.ShowViewDialog<ViewBrokenLostNotes>(nameof(ViewBrokenLostNotes));
                    // Leaving the notes dialog cancels the change; nothing has been written yet.
                    if (!ParameterManager.ExistsParameter<BrokenLostNotesParameter>())
                    {
                        return;
                    }

                    BrokenLostNotesParameter brokenLostNotesParameter = ParameterManager.GetParameter<BrokenLostNotesParameter>();

                    // Every step up to scope.Complete runs in one transaction scope. If any step
                    // throws, the scope is disposed without Complete and work enlisted in it is
                    // rolled back: jobs, tasks, status history and the key update. The outer catch
                    // then shows ErrorTransactionCanceled.
                    using (TransactionScope scope = DatabaseManager.GenerateTransactionScope())
                    {
                        // Get pending cylinder jobs
                        ObservableCollection<Job> jobs = cylinderJobsService.GetPendingCylinderJobsByCKey(cKey);
                        // Each pending cylinder job of this key goes back to Planned with IDCKey
                        // set to 0, is saved, and has its CKey tasks deleted, which detaches the
                        // job from the key.
                        for (int i = 0; i < jobs.Count; i++)
                        {
                            Job job = jobs[i];
                            job.Status = JobStatus.Planned;
                            job.IDCKey = 0;
                            cylinderJobsService.UpdateCylinderJob(job);
                            cKeyTasksService.DeleteCKeyTasksByJob(job);

                            // After each job update, the cylinder goes back to CylinderPlanned
                            // once no job in the system for that cylinder is still Pending.
                            // Example: a cylinder with two pending jobs, both on this key, keeps
                            // its status after the first job and changes after the second. If
                            // another key still holds a pending job for it, it never changes.
                            if (cylinderJobsService.GetCylinderJobsBySystem(job.IDSystem).ToList().FindAll(c => c.Cylinder.ID == job.Cylinder.ID && c.Status == JobStatus.Pending).Count == 0)
                            {
                                job.Cylinder.JobElementStatus = JobElementStatus.CylinderPlanned;
                                ServiceLocator.Current.GetService<ICylindersService>().UpdateCylinder(job.Cylinder);
                            }
                        }

                        // Add status change
                        ServiceLocator.Current.GetService<IStatusChangedActions>().AddStatusChange(cKey, DateTime.Now, CKeyStatus.Broken, brokenLostNotesParameter.Notes);

                        // If was Handed Out, close hand out
                        if (cKey.Status == CKeyStatus.HandedOut)
                        {
                            // A handed-out key gets an automatic hand-in built by HandInCKey. This
                            // test must run before Status is set to Broken below, since it reads
                            // the old status.
                            ServiceLocator.Current.GetService<IHandInActions>().HandInCKey(HandInCKey(cKey), true);
                        }

                        // Mark CKey as broken
                        cKey.Status = CKeyStatus.Broken;
                        // The new status is saved last inside the scope, after its history entry
                        // and any hand-in.
                        cKeysService.UpdateCKey(cKey);

                        // Finish transaction
                        scope.Complete();
                    }

                    // Log business
                    LogManager.LogBusiness(
                            new LogBusinessSetCKeyAsLostMessage(
                                LogManager.GetCurrentUserInformation(),
                                new Managers.Logs.LogBusinessDataModel.LogBusinessCLIQEntityIDInformation(
                                    ServiceLocator.Current.GetService<IConfigurationService>().Configuration.AACode.ToLogBusiness(),
                                    ProgramContext.Current.System.CurrentSystem.SystemNumber,
                                    LogBusinessEntityFCode.CKey,
                                    cKey.CLIQGroup,
                                    cKey.CLIQUID),
                                nameof(CKeyActions_Strings.LogCKeyMarkedAsBroken)));

                    // The message and the CKeyUpdatedMessage go out only after the transaction has
                    // completed and the business log entry has been written.
                    MessageDialogManager.ShowInformation(LanguageManager[nameof(CKeyActions_Strings.CKeyMarkedAsBroken)]);
                    MessageManager.Send<CKeyUpdatedMessage>(new CKeyUpdatedMessage(cKey));
                }
            }
            catch (Exception ex)
            {
                // Any failure, including one inside the transaction, is logged and reported as a
                // cancelled transaction.
                LogManager.LogException(ex);
                MessageDialogManager.ShowInformation(LanguageManager[nameof(CKeyActions_Strings.ErrorTransactionCanceled)]);
            }
        }

        /// <summary>
        /// Mark a key <see cref="CKey"/> as lost.
        /// </summary>
        /// <param name="cKey"></param>
        public void MarkCKeyAsLost(CKey cKey, string message = null)
        {
            // Get services
            ICylinderJobsService cylinderJobsService = ServiceLocator.Current.GetService<ICylinderJobsService>();
            // Same guards, job handling and transaction as MarkCKeyAsBroken, with two differences.
            // The caller can supply the confirmation text, and a handed-out key is not handed in
            // here, so its hand-out stays open.
            ICKeyTasksService cKeyTasksService = ServiceLocator.Current.GetService<ICKeyTasksService>();
            ICKeysService cKeysService = ServiceLocator.Current.GetService<ICKeysService>();

            // Master and Replacement keys return silently; the session's own key is refused with a
            // message.
            try
            {
                // Do not mark Master Keys as Lost
                if (cKey.Type == CKeyType.Master)
                {
                    return;
                }

                // Do not mark Replacement Keys as Lost
                if (cKey.Type == CKeyType.Replacement)
                {
                    return;
                }

                // Do not mark authenticated CKey of session as Lost
                if (cKey.ID == ProgramContext.Current.Authentication.AuthenticatedCKey.ID)
                {
                    MessageDialogManager.ShowInformation(LanguageManager[nameof(CKeyActions_Strings.CannotMarkAuthenticatedCKeyAsLost)]);
                    return;
                }

                // Mark CKey as lost question
                if (string.IsNullOrEmpty(message))
                {
                    // A null or empty message falls back to the default question text.
                    message = LanguageManager[nameof(CKeyActions_Strings.AreYouSureToMarkCKeyAsLost)];
                }
                if (MessageDialogManager.ShowQuestion_No_Yes(message) == MessageDialogButtonType.Yes)
                {
                    // Show view to add Broken/Lost notes
                    ViewBrokenLostNotes viewBrokenLostNotes = ViewManager.ShowViewDialog<ViewBrokenLostNotes>(nameof(ViewBrokenLostNotes));
                    // Leaving the notes dialog cancels the change before anything is written.
                    if (!ParameterManager.ExistsParameter<BrokenLostNotesParameter>())
                    {
                        return;
                    }

                    BrokenLostNotesParameter brokenLostNotesParameter = ParameterManager.GetParameter<BrokenLostNotesParameter>();

                    // Rolled back as a whole if any step throws before Complete.
                    using (TransactionScope scope = DatabaseManager.GenerateTransactionScope())
                    {
                        // Get pending cylinder jobs
                        ObservableCollection<Job> jobs = cylinderJobsService.GetPendingCylinderJobsByCKey(cKey);
                        // Each pending job of this key becomes Planned with IDCKey 0, and its CKey
                        // tasks are deleted.
                        for (int i = 0; i < jobs.Count; i++)
                        {
                            Job job = jobs[i];
                            job.Status = JobStatus.Planned;
                            job.IDCKey = 0;
                            cylinderJobsService.UpdateCylinderJob(job);
                            cKeyTasksService.DeleteCKeyTasksByJob(job);

                            // The cylinder goes back to CylinderPlanned only when no job for it in
                            // the system is still Pending.
                            if (cylinderJobsService.GetCylinderJobsBySystem(job.IDSystem).ToList().FindAll(c => c.Cylinder.ID == job.Cylinder.ID && c.Status == JobStatus.Pending).Count == 0)
                            {
                                job.Cylinder.JobElementStatus = JobElementStatus.CylinderPlanned;
                                ServiceLocator.Current.GetService<ICylindersService>().UpdateCylinder(job.Cylinder);
                            }
                        }

                        // Add status change
                        ServiceLocator.Current.GetService<IStatusChangedActions>().AddStatusChange(cKey, DateTime.Now, CKeyStatus.Lost, brokenLostNotesParameter.Notes);

                        // Mark CKey as lost
                        cKey.Status = CKeyStatus.Lost;
                        // Saved after its status history entry, inside the scope.
                        cKeysService.UpdateCKey(cKey);

                        // Finish transaction
                        scope.Complete();
                    }

                    // Log business
                    LogManager.LogBusiness(
                            new LogBusinessSetCKeyAsLostMessage(
                                LogManager.GetCurrentUserInformation(),
                                new Managers.Logs.LogBusinessDataModel.LogBusinessCLIQEntityIDInformation(
                                    ServiceLocator.Current.GetService<IConfigurationService>().Configuration.AACode.ToLogBusiness(),
                                    ProgramContext.Current.System.CurrentSystem.SystemNumber,
                                    LogBusinessEntityFCode.CKey,
                                    cKey.CLIQGroup,
                                    cKey.CLIQUID),
                                nameof(CKeyActions_Strings.LogCKeyMarkedAsBroken)));

                    // Here the update message is sent before the confirmation dialog, the reverse
                    // of the order in MarkCKeyAsBroken.
                    MessageManager.Send<CKeyUpdatedMessage>(new CKeyUpdatedMessage(cKey));
                    MessageDialogManager.ShowInformation(LanguageManager[nameof(CKeyActions_Strings.CKeyMarkedAsLost)]);
                }
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
                MessageDialogManager.ShowInformation(LanguageManager[nameof(CKeyActions_Strings.ErrorTransactionCanceled)]);
            }
        }

        /// <summary>
        /// Mark a key <see cref="CKey"/> as OK (In Stock or WithUser).
        /// </summary>
        /// <param name="cKey"></param>
        public void ReturnCKeyToSystem(CKey cKey)
        {
            // Get services
            ICKeysService cKeysService = ServiceLocator.Current.GetService<ICKeysService>();
            // Returns a key to InStock, or to the status the user picks, after a Yes, a check of
            // the Key port and notes. When the key is confirmed in the port, its LOT is cleared
            // inside the same transaction as the status change.
            IStatusChangedActions statusChangedActions = ServiceLocator.Current.GetService<IStatusChangedActions>();
            IAuthenticationActions authenticationActions = ServiceLocator.Current.GetService<IAuthenticationActions>();

            // All failures after the services are fetched end in one log entry and
            // ErrorTransactionCanceled, apart from the LOT errors handled below.
            try
            {
                // Mark CKey as OK question
                if (MessageDialogManager.ShowQuestion_No_Yes(LanguageManager[nameof(CKeyActions_Strings.AreYouSureToMarkCKeyAsOK)]) != MessageDialogButtonType.Yes)
                {
                    return;
                }

                // Check if the same CKey is inserted
                bool result = IsSameElementInserted(cKey, true);
                // The first check is silent (initalStatement true), so any mismatch simply returns
                // false. If the user answers Yes, the check is repeated with Retry/Cancel prompts,
                // and a failure then cancels. Answering No goes on with result false: the status
                // still changes, but the LOT is not cleared.
                if (!result)
                {
                    if (MessageDialogManager.ShowInformation_No_Yes(LanguageManager[nameof(CKeyActions_Strings.CurrentMechatronicNotInSystem)]) == MessageDialogButtonType.Yes)
                    {
                        result = IsSameElementInserted(cKey, false);
                        if (!result)
                        {
                            MessageDialogManager.ShowInformation(LanguageManager[nameof(CKeyActions_Strings.CurrentMechatronicNotInSystemTransactionCanceled)]);
                            return;
                        }
                    }
                }

                // Get status
                CKeyStatus status = CKeyStatus.InStock;
                // Status defaults to InStock. A key with a user (IDUser not 0) lets the user
                // choose the status in ViewReturnToSystemOptions, which gets the key through a
                // SetupReturnToSystemOptionsParameter added before it opens.
                BrokenLostNotesParameter parameters;
                if (cKey.IDUser != 0)
                {
                    // Set up Parameters for Return CKey to System
                    ParameterManager.AddParameter(new SetupReturnToSystemOptionsParameter(cKey));
                    ViewReturnToSystemOptions viewReturnOptions = ViewManager.ShowViewDialog<ViewReturnToSystemOptions>(nameof(ViewReturnToSystemOptions));
                    // No options parameter means that view was cancelled, and the method returns
                    // before any change.
                    if (!ParameterManager.ExistsParameter<ReturnToSystemOptionsParameter>())
                    {
                        return;
                    }
                    ReturnToSystemOptionsParameter returnToSystemOptionsParameter = ParameterManager.GetParameter<ReturnToSystemOptionsParameter>();

                    // A lost key whose chosen status is InStock is also handed in automatically.
                    // MarkCKeyAsLost leaves the hand-out open, so it is closed here.
                    if (cKey.Status == CKeyStatus.Lost)
                    {
                        // Hand in if CKey was lost
                        if ((CKeyStatus)returnToSystemOptionsParameter.KeyStatus == CKeyStatus.InStock)
                        {
                            ServiceLocator.Current.GetService<IHandInActions>().HandInCKey(HandInCKey(cKey), true);
                        }
                    }

                    // KeyStatus is cast to CKeyStatus, so it must hold a valid enum value.
                    status = (CKeyStatus)returnToSystemOptionsParameter.KeyStatus;
                }


                // Show view to add Broken/Lost notes
                ViewBrokenLostNotes viewBrokenLostNotes = ViewManager.ShowViewDialog<ViewBrokenLostNotes>(nameof(ViewBrokenLostNotes));
                // Leaving the notes dialog cancels; the notes are stored with the status change.
                if (!ParameterManager.ExistsParameter<BrokenLostNotesParameter>())
                {
                    return;
                }
                parameters = ParameterManager.GetParameter<BrokenLostNotesParameter>();

                // Status history and key update share one scope, and a LOT failure returns inside
                // it before either is written.
                using (TransactionScope scope = DatabaseManager.GenerateTransactionScope())
                {
                    // The LOT is cleared only when IsSameElementInserted confirmed this key is in
                    // the Key port. The key must authenticate there first.
                    if (result)
                    {
                        // Clear LOT
                        try
                        {
                            // Authentication
                            if (authenticationActions.AuthenticateCKey(CLIQAPIPDPort.Key, true, true, false) != CLIQAPICKeyAuthenticationResult.Authenticated)
                            {
                                // Authentication failure returns inside the scope without
                                // Complete, so no status change is written.
                                MessageDialogManager.ShowError(LanguageManager[nameof(CKeyActions_Strings.ErrorRemovingLOT)]);
                                return;
                            }

                            // Deletes the LOT of the key in the Key port, which was confirmed
                            // above to be this key.
                            CLIQAPI.CKeyTasks.DeleteCKeyLOT(CLIQAPIPDPort.Key);
                        }
                        catch (Exception ex)
                        {
                            // This inner catch reports ErrorRemovingLOT instead of letting the
                            // outer handler show ErrorTransactionCanceled, and it also leaves
                            // without writing the status.
                            MessageDialogManager.ShowError(LanguageManager[nameof(CKeyActions_Strings.ErrorRemovingLOT)]);
                            LogManager.LogException(ex);
                            return;
                        }
                    }

                    // Add status change
                    statusChangedActions.AddStatusChange(cKey, DateTime.Now, status, parameters.Notes);

                    // Mark CKey as OK 
                    cKey.Status = status;
                    // Status is set only after the history entry records the new value and the
                    // notes.
                    cKeysService.UpdateCKey(cKey);

                    // Finish transaction
                    scope.Complete();
                }

                // Log business
                LogManager.LogBusiness(
                        new LogBusinessReturnCKeyToSystemMessage(
                            LogManager.GetCurrentUserInformation(),
                            new Managers.Logs.LogBusinessDataModel.LogBusinessCLIQEntityIDInformation(
                           ServiceLocator.Current.GetService<IConfigurationService>().Configuration.AACode.ToLogBusiness(),
                           ProgramContext.Current.System.CurrentSystem.SystemNumber,
                                LogBusinessEntityFCode.CKey,
                                cKey.CLIQGroup,
                                cKey.CLIQUID),
                           nameof(CKeyActions_Strings.LogCKeyReturnedToSystem)));

                // Listeners are told of the change after the transaction and the business log
                // entry.
                MessageManager.Send<CKeyUpdatedMessage>(new CKeyUpdatedMessage(cKey));
                MessageDialogManager.ShowInformation(LanguageManager[nameof(CKeyActions_Strings.CKeyReturnedToSystem)]);
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
                MessageDialogManager.ShowInformation(LanguageManager[nameof(CKeyActions_Strings.ErrorTransactionCanceled)]);
            }
        }

        /// <summary>
        /// Reset the PIN of the selected <see cref="CKey"/>.<para></para>
        /// Update the system key PIN immediately in the mechatronic if the selected
        /// system key is a master key inserted in the mechatronic.
        /// </summary>
        /// <param name="selectedItem">The selected <see cref="CKey"/>.</param>
        public void ResetCKeyPINInKeyPort(CKey selectedItem)
        {
            // Any exception, including missing data for the session key, ends in one log entry and
            // ErrorGeneratingCKeyPIN.
            try
            {
                // Only a session authenticated with a master key may reset PINs.
                if (ProgramContext.Current.Authentication.AuthenticatedCKey.Type != CKeyType.Master)
                {
                    MessageDialogManager.ShowInformation(LanguageManager[nameof(CKeyActions_Strings.ResetingCKeyPINCanOnlyBeDoneByCKeyMasterKey)]);
                    return;
                }

                // Get the chip identity
                CKey cKeyToReset = selectedItem;

                ICLIQAPIActions cliqApiActions = ServiceLocator.Current.GetService<ICLIQAPIActions>();

                // For a non-master selection, the key reset is the one in the Key port, not
                // selectedItem. Its MKS must equal the current system number and its record must
                // exist, and that record becomes cKeyToReset. A master selection keeps
                // selectedItem and works through the SystemKey port.
                if (selectedItem.Type != CKeyType.Master)
                {
                    MessageDialogManager.ShowInformation(LanguageManager[nameof(CKeyActions_Strings.CKeyMasterNeedsToBeInserted)]);
                    if (!cliqApiActions.IsCKeyInserted(CLIQAPIPDPort.Key))
                    {
                        MessageDialogManager.ShowInformation(LanguageManager[nameof(CKeyActions_Strings.InvalidCKeyInserted)]);
                        return;
                    }

                    CLIQAPIElementIdentity cKeyIdentity = cliqApiActions.GetElementIdentity(CLIQAPIPDPort.Key);
                    // Example: a key whose MKS is another system's number is refused with
                    // CKeyNotPertainingToSystem even if its Group and UID match a local key.
                    if (cKeyIdentity.MKS != ProgramContext.Current.System.CurrentSystem.SystemNumber)
                    {
                        MessageDialogManager.ShowInformation(LanguageManager[nameof(CKeyActions_Strings.CKeyNotPertainingToSystem)]);
                        return;
                    }

                    cKeyToReset = ServiceLocator.Current.GetService<ICKeysService>().GetCKeyByCLIQOIdentity(ProgramContext.Current.System.CurrentSystem.ID, cKeyIdentity.Group, cKeyIdentity.UID);
                    if (cKeyToReset == null)
                    {
                        MessageDialogManager.ShowInformation(LanguageManager[nameof(CKeyActions_Strings.CKeyNotPertainingToSystem)]);
                        return;
                    }
                }

                // Set PD port to system
                if (ServiceLocator.Current.GetService<IAuthenticationActions>().AuthenticateCurrentCKey(CLIQAPIPDPort.SystemKey, true) != CLIQAPICKeyAuthenticationResult.Authenticated)
                {
                    // The session's master key must authenticate in SystemKey before PUK and PIN
                    // can be read from the system-key store.
                    return;
                }

                // Get PUK
                ProtectedString puk = CLIQAPI.SystemKeys.GetSystemKeyPUK(cKeyToReset.IDSystem, cKeyToReset.CLIQGroup, cKeyToReset.CLIQUID);
                // The PUK and the new PIN both come from the CLIQ API system-key store for
                // cKeyToReset's system ID, group and UID. A null for either stops the reset with
                // an error.
                if (puk == null)
                {
                    MessageDialogManager.ShowError(LanguageManager[nameof(CKeyActions_Strings.ErrorGeneratingCKeyPIN)]);
                    return;
                }

                // Generate new PIN
                ProtectedString newPIN = CLIQAPI.SystemKeys.GetSystemKeyPIN(cKeyToReset.IDSystem, cKeyToReset.CLIQGroup, cKeyToReset.CLIQUID);
                if (newPIN == null)
                {
                    MessageDialogManager.ShowError(LanguageManager[nameof(CKeyActions_Strings.ErrorGeneratingCKeyPIN)]);
                    return;
                }

                ICLIQAPIAuthentication authenticationService = ServiceLocator.Current.GetService<ICLIQAPIAuthentication>();

                // A non-master key is authenticated with its PUK and gets the new PIN through the
                // Key port; a master key goes through the same steps on the SystemKey port.
                if (selectedItem.Type != CKeyType.Master)
                {
                    // Authenticate selected CKey with PUK
                    CLIQAPICKeyAuthenticationResult resultAuth = CLIQAPI.Authentication.AuthenticateCKey(CLIQAPIPDPort.Key, puk);
                    if (resultAuth != CLIQAPICKeyAuthenticationResult.Authenticated)
                    {
                        if (resultAuth == CLIQAPICKeyAuthenticationResult.PUKDisabled)
                        {
                            MessageDialogManager.ShowInformation(LanguageManager[nameof(ChangeCKeyPIN_Strings.PUKDisabled)]);
                            // A disabled PUK disables the key being reset.
                            DisableCKey(cKeyToReset);
                            return;
                        }

                        // Any other failure shows the PIN error without disabling the key.
                        MessageDialogManager.ShowError(LanguageManager[nameof(CKeyActions_Strings.ErrorGeneratingCKeyPIN)]);
                        return;
                    }

                    // Set new PIN
                    if (!cliqApiActions.SetPIN(CLIQAPIPDPort.Key, newPIN))
                    {
                        MessageDialogManager.ShowError(LanguageManager[nameof(CKeyActions_Strings.ErrorGeneratingCKeyPIN)]);
                        return;
                    }
                }
                else
                {
                    // Authenticate selected CKey with PUK
                    CLIQAPICKeyAuthenticationResult resultAuth = CLIQAPI.Authentication.AuthenticateCKey(CLIQAPIPDPort.SystemKey, puk);
                    // Same PUK authentication on the SystemKey port for a master selection.
                    if (resultAuth != CLIQAPICKeyAuthenticationResult.Authenticated)
                    {
                        if (resultAuth == CLIQAPICKeyAuthenticationResult.PUKDisabled)
                        {
                            MessageDialogManager.ShowInformation(LanguageManager[nameof(ChangeCKeyPIN_Strings.PUKDisabled)]);
                            // On this path a disabled PUK disables the session's authenticated
                            // key, not selectedItem.
                            DisableCKey(ProgramContext.Current.Authentication.AuthenticatedCKey);
                            return;
                        }

                        MessageDialogManager.ShowError(LanguageManager[nameof(CKeyActions_Strings.ErrorGeneratingCKeyPIN)]);
                        return;
                    }

                    // Set new PIN
                    if (!cliqApiActions.SetPIN(CLIQAPIPDPort.SystemKey, newPIN))
                    {
                        // A failed write stops the reset before the result view opens.
                        MessageDialogManager.ShowError(LanguageManager[nameof(CKeyActions_Strings.ErrorGeneratingCKeyPIN)]);
                        return;
                    }
                }


                // The new PIN and the key's Marking reach ViewResetCKeyPINInserted through a
                // parameter added before the view opens.
                ParameterManager.AddParameter(new ResetCKeyPINInsertedParameter(newPIN, cKeyToReset.Marking));

                // Show view
                ViewResetCKeyPINInserted view = ViewManager.ShowViewDialog<ViewResetCKeyPINInserted>(nameof(ViewResetCKeyPINInserted));
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
                MessageDialogManager.ShowError(LanguageManager[nameof(CKeyActions_Strings.ErrorGeneratingCKeyPIN)]);
            }
        }

        /// <summary>
        /// Set <see cref="CKey"/> Firmware upgrade mode.
        /// </summary>
        /// <param name="cKey">CKey to set firmware update mode.</param>
        /// <param name="setToFirmwareUpgradeMode">True if CKey is set to Firmware update mode.</param>
        public bool SetCKeyFirmwareUpgradeMode(CKey cKey, bool setToFirmwareUpgradeMode)
        {
            // The flag is set on the object before saving, so if the save throws, the in-memory
            // cKey still holds the new value while the method returns false.
            try
            {
                // Returns true after a save; any exception is logged, shown as
                // ErrorSettingFirmwareUpgradeMode and turned into false.
                ICKeysService cKeysService = ServiceLocator.Current.GetService<ICKeysService>();
                cKey.UpgradeCylinderFirmwaresMode = setToFirmwareUpgradeMode;
                cKeysService.UpdateCKey(cKey);
                return true;
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
                MessageDialogManager.ShowError(LanguageManager[nameof(CKeyActions_Strings.ErrorSettingFirmwareUpgradeMode)]);
                return false;
            }
        }

        /// <summary>
        /// Update <see cref="CKey"/> total memory size if it needs to be updated.
        /// </summary>
        /// <param name="pdPort">PDPort.</param>
        /// <param name="cKey">CKey to update.</param>
        public void UpdateCKeyTotalMemorySizeIfNeeded(CLIQAPIPDPort pdPort, CKey cKey)
        {
            // Errors from the read or the save are only logged; no dialog is shown.
            ICLIQAPI cliqApi = ServiceLocator.Current.GetService<ICLIQAPI>();

            try
            {
                // TotalMemorySize is kept equal to the LOALMaxSize read from the key in pdPort.
                CLIQAPIReadCKeyListSizes cliqAPIReadCKeyListSizes = cliqApi.Information.ReadCKeyListSizes(pdPort);

                // Writes only on a difference. Example: stored 0 and read 512 gives one UpdateCKey
                // storing 512; a later read of 512 writes nothing.
                if (cKey.TotalMemorySize != cliqAPIReadCKeyListSizes.LOALMaxSize)
                {
                    cKey.TotalMemorySize = cliqAPIReadCKeyListSizes.LOALMaxSize;
                    ServiceLocator.Current.GetService<ICKeysService>().UpdateCKey(cKey);
                }
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
            }
        }

        /// <summary>
        /// Helper function to return a new <see cref="HandIn"/> element.
        /// </summary>
        /// <returns>New <see cref="HandIn"/> element.</returns>
        private HandIn HandInCKey(CKey cKeyCopy)
        {
            // Builds a new HandIn that refers to the key's IDHandOut, stamped with the current
            // time and the automatic hand-in text. Callers pass it to IHandInActions.HandInCKey.
            return new HandIn()
            {
                IDSystem = cKeyCopy.IDSystem,
                CreationDateTime = DateTime.Now,
                IDHandOut = cKeyCopy.IDHandOut,
                HandInText = LanguageManager[nameof(CKeyActions_Strings.AutomaticHandInText)]
            };
        }


        /// <summary>
        /// Check if <see cref="CKey"/> is member of the System.
        /// </summary>
        /// <param name="cKey"><see cref="CKey"/> to compare.</param>
        /// <returns>True if <paramref name="cKey"/> is member of the System. False otherwise.</returns>
        private bool IsSameElementInserted(CKey cKey, bool initalStatement)
        {
            // Loops reading the Key port until it can return a result. Retry, which is only
            // offered when initalStatement is false, reads the port again.
            ICLIQAPIActions cliqApiActions = ServiceLocator.Current.GetService<ICLIQAPIActions>();
            IConfigurationService configurationService = ServiceLocator.Current.GetService<IConfigurationService>();

            while (true)
            {
                // The inserted element must match this key's full identity: the configured AACode,
                // the current system number, the Level3CKey F-code, and the key's group and UID.
                switch (cliqApiActions.IsSameElementInserted(CLIQAPIPDPort.Key, (CLIQAPIAACompany)configurationService.Configuration.AACode.Value, ProgramContext.Current.System.CurrentSystem.SystemNumber, CLIQAPIFCode.Level3CKey, cKey.CLIQGroup, cKey.CLIQUID))
                {
                    case SameElementInsertedResult.OK:
                        return true;

                    // A missing local PD returns false without a prompt, even when initalStatement
                    // is false.
                    case SameElementInsertedResult.LocalPDNotConnected:
                        return false;

                    case SameElementInsertedResult.ElementNotInserted:
                        // With initalStatement true, every result other than OK returns false at
                        // once. Otherwise the user may retry after inserting the key, and Cancel
                        // returns false.
                        if (initalStatement)
                        {
                            return false;
                        }

                        if (MessageDialogManager.ShowInformation_Cancel_Retry(LanguageManager[nameof(CKeyActions_Strings.CKeyNotIsNotInserted)]) != MessageDialogButtonType.Retry)
                        {
                            return false;
                        }

                        break;

                    // Any other result, such as an element from another system, is treated as not
                    // belonging: it fails at once in silent mode, and otherwise offers Retry.
                    default:
                        if (initalStatement)
                        {
                            return false;
                        }

                        if (MessageDialogManager.ShowInformation_Cancel_Retry(LanguageManager[nameof(CKeyActions_Strings.CKeyDoesNotBelongToSystem)]) != MessageDialogButtonType.Retry)
                        {
                            return false;
                        }

                        break;
                }
            }
        }
        #endregion ICKeysActions implementation
    }
}
