/*
 * Backs the context menu shown for a single CKey. It reads the menu's CKey from ParameterManager,
 * builds the menu's commands and subscribes to CKey update messages. Each action first gates on
 * the key's status, type and programming mode, then either hands off to another screen through
 * ParameterManager plus ChangeMenuCommand, or calls CKey, report or CLIQ services directly. Time
 * sync runs inside a progress view that talks to the key through the programming-device ports. The
 * subscription made at setup is released again in Dispose.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using ElvoTor.Actions.Interfaces;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Commands;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.Managers.MessageDialogs.Types;
using ElvoTor.Managers.Reports.Interfaces;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Messages.CKeys;
using ElvoTor.Parameters.ContextMenu;
using ElvoTor.Parameters.HandOutIn;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.CKeys;
using ElvoTor.Types.CLIQ;
using ElvoTor.Types.HandOutIn;
using ElvoTor.Types.UserRights;
using ElvoTor.UIModel.PersonKeyCylinder;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.ViewModels.Views.CKeys
{
    public class ViewModelContextMenuCKey : Bases.ViewModelBase
    {
        public ViewModelContextMenuCKey() : base()
        {
        }

        /// <summary>
        /// The order matters: GetParameters must fill CKey before anything else, because every CanX
        /// check and action reads it, and the subscription comes last.
        /// </summary>
        public override void DeferredConstructor()
        {
            GetParameters();
            SetCommands();
            SetSearchInputDescription();
            SubscribeToMessages();
        }

        public override void Dispose()
        {
            // Releases the CKeyUpdatedMessage subscription made at setup; without it the message
            // manager would keep calling CKeyUpdated on this instance.
            UnsubscribeToMessages();
        }

        private CKey _Element;
        public CKey CKey
        {
            get { return _Element; }
            set { _Element = value; }
        }

        /// <summary>
        /// Re-evaluated on each read from the user rights service; CKeyUpdated raises change
        /// notification for it so bindings read the right again.
        /// </summary>
        public bool CKeyLostBrokenInOutEnabled
        {
            get
            {
                IUserRightsActions lsrActions = ServiceLocator.Current.GetService<IUserRightsActions>();

                return lsrActions.CheckEditUserRight(UserRightItemType.CKeyHandInOutListLostBroken, false);
            }
        }

        /* Other methods */
        private void SetSearchInputDescription()
        {
            CloseVisible = true;
        }

        /// <summary>
        /// Loops until the key is found or the user gives up: the key is looked up on the given
        /// port and on the SystemKey port using the configured AA code, the current system number,
        /// level-3 CKey code and the key's CLIQ group and UID.
        /// </summary>
        private bool WaitForCKeyIfOpen(CLIQAPIPDPort port)
        {
            try
            {
                ICLIQAPIActions cliqActions = ServiceLocator.Current.GetService<ICLIQAPIActions>();
                IConfigurationService configService = ServiceLocator.Current.GetService<IConfigurationService>();

                while (true)
                {
                    SameElementInsertedResult localRes = SameElementInsertedResult.None; 
                    SameElementInsertedResult systemRes = SameElementInsertedResult.None;

                    localRes = cliqActions.IsSameElementInserted(port, (CLIQAPIAACompany)configService.Configuration.AACode.Value,
                        ProgramContext.Current.System.CurrentSystem.SystemNumber,
                        CLIQAPIFCode.Level3CKey, CKey.CLIQGroup, CKey.CLIQUID);
                    systemRes = cliqActions.IsSameElementInserted(CLIQAPIPDPort.SystemKey, (CLIQAPIAACompany)configService.Configuration.AACode.Value,
                        ProgramContext.Current.System.CurrentSystem.SystemNumber, CLIQAPIFCode.Level3CKey, CKey.CLIQGroup, CKey.CLIQUID);

                    // A match on either port is enough, so a key sitting in the system-key slot
                    // also counts.
                    if (localRes == SameElementInsertedResult.OK || systemRes == SameElementInsertedResult.OK)
                    {
                        return true;
                    }
                    else if (localRes == SameElementInsertedResult.LocalPDNotConnected)
                    {
                        return false;
                    }
                    else if (localRes == SameElementInsertedResult.ElementNotInserted || systemRes == SameElementInsertedResult.ElementNotInserted)
                    {
                        MessageDialogButtonType result = MessageDialogManager.ShowInformation_Cancel_Retry(string.Format(LanguageManager[LocalizationStrings.Development.WF_CKEYCTXMENU_INSERT_OWN_CKEY_START]));

                        if (result == MessageDialogButtonType.Retry)
                            continue;
                        else
                            return false;
                    }
                    else
                    {
                        MessageDialogButtonType result = MessageDialogManager.ShowInformation_Cancel_Retry(string.Format(LanguageManager[LocalizationStrings.Development.WF_CKEYCTXMENU_INSERT_ANOTHER_CKEY_START]));

                        if (result == MessageDialogButtonType.Retry)
                            continue;
                        else
                            return false;
                    }
                }
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
                // The port's numeric value is put into the error text.
                MessageDialogManager.ShowError(string.Format(LanguageManager[LocalizationStrings.Development.WF_CKEYCTXMENU_WAIT_ERROR], ((byte)port).ToString()));
                return false;
            }
        }

        /// <summary>
        /// Returns true when the user linked to this key by IDSystem and IDUser has Inactive
        /// status; it shows nothing itself, the caller shows the message.
        /// </summary>
        private bool ShowWarningifUserInactive()
        {
            DataModel.User user = ServiceLocator.Current.GetService<IUsersService>().GetUserByID(CKey.IDSystem, CKey.IDUser);

            return (user.Status == Types.User.UserStatus.Inactive);
        }

        /* Commands */
        private ICommand _ShowCardCmd;
        private ICommand _EditHandOutCmd;
        private ICommand _HandOutCmd;
        private ICommand _HandInCmd;
        private ICommand _SyncSystemTimeCmd;
        private ICommand _MarkAsLostCommand;
        private ICommand _MarkAsBrokenCommand;
        private ICommand _ReturnToSystemCommand;
        private ICommand _ReprintReceiptsHandOutCommand;
        private ICommand _ReprintReceiptsHandInCommand;

        public ICommand ShowCardCommand
        {
            get { return _ShowCardCmd; }
            private set { _ShowCardCmd = value; }
        }

        public ICommand EditHandOutCommand
        {
            get { return _EditHandOutCmd; }
            private set { _EditHandOutCmd = value; }
        }

        public ICommand HandOutCommand
        {
            get { return _HandOutCmd; }
            private set { _HandOutCmd = value; }
        }

        public ICommand HandInCommand
        {
            get { return _HandInCmd; }
            private set { _HandInCmd = value; }
        }

        public ICommand SyncSystemTimeCommand
        {
            get { return _SyncSystemTimeCmd; }
            private set { _SyncSystemTimeCmd = value; }
        }

        public ICommand MarkAsLostCommand
        {
            get { return _MarkAsLostCommand; }
            private set { _MarkAsLostCommand = value; }
        }

        public ICommand MarkAsBrokenCommand
        {
            get { return _MarkAsBrokenCommand; }
            private set { _MarkAsBrokenCommand = value; }
        }

        public ICommand ReturnToSystemCommand
        {
            get { return _ReturnToSystemCommand; }
            private set { _ReturnToSystemCommand = value; }
        }

        public ICommand ReprintReceiptsHandOutCommand
        {
            get { return _ReprintReceiptsHandOutCommand; }
            private set { _ReprintReceiptsHandOutCommand = value; }
        }

        public ICommand ReprintReceiptsHandInCommand
        {
            get { return _ReprintReceiptsHandInCommand; }
            private set { _ReprintReceiptsHandInCommand = value; }
        }

        /// <summary>
        /// Also sets the close-view parameters for this view's ID. Hand out, edit, hand in, sync
        /// time, mark lost and mark broken get a CanExecute delegate; return to system and both
        /// reprints are built with null for it.
        /// </summary>
        private void SetCommands()
        {
            CloseViewCommandParams = new CloseViewCommandParams(ViewID);
            ShowCardCommand = new ShowCardCommand();
            EditHandOutCommand = new RelayCommand(
                (obj) => OnEditHandOut(obj),
                (obj) => CanEditHandOut(obj));
            HandOutCommand = new RelayCommand(
                (obj) => OnHandOut(obj),
                (obj) => CanHandOut(obj));
            HandInCommand = new RelayCommand(
                (obj) => OnHandIn(obj),
                (obj) => CanHandIn(obj));
            SyncSystemTimeCommand = new RelayCommand(
                (obj) => OnSyncSystemTime(obj),
                (obj) => CanSyncSystemTime(obj));
            MarkAsLostCommand = new RelayCommand(
                (obj) => OnMarkAsLost(obj),
                (obj) => CanMarkAsLost(obj));
            MarkAsBrokenCommand = new RelayCommand(
                (obj) => OnMarkAsBroken(obj),
                (obj) => CanMarkAsBroken(obj));
            ReturnToSystemCommand = new RelayCommand(
                (obj) => OnReturnToSystem(obj), null);
            ReprintReceiptsHandOutCommand = new RelayCommand(
                (obj) => OnReprintReceiptsHandOut(obj), null);
            ReprintReceiptsHandInCommand = new RelayCommand(
                (obj) => OnReprintReceiptsHandIn(obj), null);
        }

        /// <summary>
        /// Hand out needs all three: the key is InStock, is neither OldMaster nor Replacement, and
        /// is programmed Functional. For example, an InStock Replacement key returns false at the
        /// type test.
        /// </summary>
        private bool CanHandOut(object obj)
        {
            if (CKey.Status != CKeyStatus.InStock)
                return false;
            if (CKey.Type == CKeyType.OldMaster || CKey.Type == CKeyType.Replacement)
                return false;
            if (CKey.ProgrammedMode != CLIQAPIProgrammingMode.Functional)
                return false;

            return true;
        }

        private void OnHandOut(object obj)
        {
            // The check is repeated here, so a call that bypasses CanExecute still does nothing
            // for a key that does not qualify.
            if (!CanHandOut(obj))
                return;

            if (ProgramContext.Current.IsReadOnlyMode)
            {
                MessageDialogManager.ShowReadOnlyMode();
                return;
            }

            // The menu view is closed first, then the SetupHandOutParameter is queued for the
            // screen ChangeMenuCommand opens with the localized "LT490" text.
            ViewManager.CloseView(ViewID);
            ParameterManager.AddParameter(new SetupHandOutParameter(HandOutOperation.New, HandOutUISource.CKeyListContextOptions, CKey));
            new ChangeMenuCommand().Execute(LanguageManager["LT490"]);
        }

        /// <summary>
        /// Editing needs a HandedOut key with an IDHandOut above zero, so a handed-out key with no
        /// stored hand-out record cannot be edited; type and mode rules match CanHandOut.
        /// </summary>
        private bool CanEditHandOut(object obj)
        {
            if (CKey.Status != CKeyStatus.HandedOut)
                return false;
            if (CKey.IDHandOut <= 0)
                return false;
            if (CKey.Type == CKeyType.OldMaster || CKey.Type == CKeyType.Replacement)
                return false;
            if (CKey.ProgrammedMode != CLIQAPIProgrammingMode.Functional)
                return false;

            return true;
        }

        private void OnEditHandOut(object obj)
        {
            if (!CanEditHandOut(obj))
                return;

            if (ProgramContext.Current.IsReadOnlyMode)
            {
                MessageDialogManager.ShowReadOnlyMode();
                return;
            }

            ViewManager.CloseView(ViewID);
            // Same hand-off as OnHandOut, only with HandOutOperation.Edit.
            ParameterManager.AddParameter(new SetupHandOutParameter(HandOutOperation.Edit, HandOutUISource.CKeyListContextOptions, CKey));
            new ChangeMenuCommand().Execute(LanguageManager["LT490"]);
        }

        /// <summary>
        /// Unlike hand out, only Master is excluded here, so OldMaster and Replacement keys can be
        /// handed in when they are HandedOut and Functional.
        /// </summary>
        private bool CanHandIn(object obj)
        {
            if (CKey.Status != CKeyStatus.HandedOut)
                return false;
            if (CKey.ProgrammedMode != CLIQAPIProgrammingMode.Functional)
                return false;
            if (CKey.Type == CKeyType.Master)
                return false;

            return true;
        }

        private void OnHandIn(object obj)
        {
            if (!CanHandIn(obj))
                return;

            if (ProgramContext.Current.IsReadOnlyMode)
            {
                MessageDialogManager.ShowReadOnlyMode();
                return;
            }

            IUsersService usersService = ServiceLocator.Current.GetService<IUsersService>();
            DataModel.User user = usersService.GetUserByID(CKey.IDSystem, CKey.IDUser);

            // The key's user is loaded by IDSystem and IDUser; an Approver is stopped with a
            // message before the inactive check runs.
            if (user.Role == Types.User.UserRole.Approver)
            {
                MessageDialogManager.ShowInformation(LanguageManager[LocalizationStrings.Development.WF_CKEYCTXMENU_OFFICER_HANDIN]);
                return;
            }

            if (ShowWarningifUserInactive())
            {
                MessageDialogManager.ShowInformation(LanguageManager[LocalizationStrings.Global.USR_HAND_IN_WARN]);
                return;
            }

            // After both user checks pass, the view closes and SetupHandInParameter is queued
            // before switching with the "LT499" text.
            ViewManager.CloseView(ViewID);
            ParameterManager.AddParameter(new SetupHandInParameter(HandInUISource.CKeyListContextOptions, CKey));
            new ChangeMenuCommand().Execute(LanguageManager["LT499"]);
        }

        private bool CanSyncSystemTime(object obj)
        {
            if (CKey.ProgrammedMode != CLIQAPIProgrammingMode.Functional)
                return false;

            return true;
        }
        
        private void OnSyncSystemTime(object obj)
        {
            if (!CanSyncSystemTime(obj))
                return;

            if (ProgramContext.Current.IsReadOnlyMode)
            {
                MessageDialogManager.ShowReadOnlyMode();
                return;
            }

            try
            {
                // SyncTimeToCKey runs as the task of the progress view with ID SyncTime;
                // exceptions thrown while opening it are only logged.
                ServiceLocator.Current.GetService<IProgressViewActions>().ShowProgressView(ViewProgressTaskIDs.SyncTime, LanguageManager[LocalizationStrings.Global.SYSTEMTIME], false, LanguageManager[LocalizationStrings.Development.DOC_WAIT_INSERT_CKEY_START], () => SyncTimeToCKey(), true);
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
            }
        }

        /// <summary>
        /// timeSync and cktimeNotInserted record how the try block ended, so the finally block can
        /// choose the closing message.
        /// </summary>
        private void SyncTimeToCKey()
        {
            IProgressViewActions progressActions = ServiceLocator.Current.GetService<IProgressViewActions>();
            bool timeSync = false;
            bool cktimeNotInserted = false;

            try
            {
                // When this key has the same ID as ProgramContext's authenticated CKey, the
                // SystemKey port is used instead of the Key port.
                CLIQAPIPDPort port = CLIQAPIPDPort.Key;
                if (ProgramContext.Current.Authentication.AuthenticatedCKey.ID == CKey.ID)
                    port = CLIQAPIPDPort.SystemKey;

                ICLIQAPIActions cliqActions = ServiceLocator.Current.GetService<ICLIQAPIActions>();

                // A key that is not in the chosen port sets the flag and returns; the finally
                // block then shows the insert prompt.
                if (!cliqActions.CheckIfCKeyInserted(port, CKey))
                {
                    cktimeNotInserted = true;
                    return;
                }

                ICLIQAPI api = ServiceLocator.Current.GetService<ICLIQAPI>();
                IAuthenticationActions authActions = ServiceLocator.Current.GetService<IAuthenticationActions>();
                CLIQAPICKeyAuthenticationResult authRes = CLIQAPICKeyAuthenticationResult.None;

                // The SystemKey port goes through AuthenticateCurrentCKey, any other port through
                // AuthenticateCKey.
                if (port == CLIQAPIPDPort.SystemKey)
                    authRes = authActions.AuthenticateCurrentCKey(CLIQAPIPDPort.SystemKey, true);
                else
                    authRes = authActions.AuthenticateCKey(CLIQAPIPDPort.Key, true, false, false);

                // A failed authentication returns with timeSync still false, which the finally
                // block reports as the sync error.
                if (authRes != CLIQAPICKeyAuthenticationResult.Authenticated)
                    return;

                // The key gets the local clock's DateTime.Now; timeSync is set only after this
                // call returns.
                api.Time.SetCKeyTime(port, DateTime.Now);
                timeSync = true;

                MessageDialogManager.ShowInformation(LanguageManager[LocalizationStrings.Global.TIMESYNC]);

                return;
            }
            catch (Exception ex)
            {
                MessageDialogManager.ShowError(LanguageManager[LocalizationStrings.Global.TIMESYNC_ERR]);
                // The exception is handed on to the progress view for this task after the error
                // message.
                progressActions.ThrowProgressException(ViewProgressTaskIDs.SyncTime, ex);
                return;
            }
            finally
            {
                // Runs on every exit path: the insert prompt when no key was found, otherwise the
                // error message whenever the time was not written, and the progress view is always
                // closed.
                if (cktimeNotInserted)
                    MessageDialogManager.ShowInformation(LanguageManager[LocalizationStrings.Development.WF_CKEYCTXMENU_SYNC_CKEY_START]);
                else if (!timeSync)
                    MessageDialogManager.ShowError(LanguageManager[LocalizationStrings.Global.TIMESYNC_ERR]);

                progressActions.CloseViewProgress(ViewProgressTaskIDs.SyncTime);
            }
        }

        /// <summary>
        /// Any key type except Master and Replacement can be marked lost; status and programming
        /// mode are not checked.
        /// </summary>
        private bool CanMarkAsLost(object obj)
        {
            if (CKey.Type == CKeyType.Master)
                return false;
            if (CKey.Type == CKeyType.Replacement)
                return false;

            return true;
        }

        private void OnMarkAsLost(object obj)
        {
            if (ProgramContext.Current.IsReadOnlyMode)
            {
                MessageDialogManager.ShowReadOnlyMode();
                return;
            }

            // The second argument is passed as null.
            ServiceLocator.Current.GetService<ICKeyActions>().MarkCKeyAsLost(CKey, null);
        }

        /// <summary>
        /// Same type rule as CanMarkAsLost.
        /// </summary>
        private bool CanMarkAsBroken(object obj)
        {
            if (CKey.Type == CKeyType.Master)
                return false;
            if (CKey.Type == CKeyType.Replacement)
                return false;

            return true;
        }

        private void OnMarkAsBroken(object obj)
        {
            if (ProgramContext.Current.IsReadOnlyMode)
            {
                MessageDialogManager.ShowReadOnlyMode();
                return;
            }

            ServiceLocator.Current.GetService<ICKeyActions>().MarkCKeyAsBroken(CKey);
        }

        /// <summary>
        /// Only the read-only mode check is made here; the return itself is done by ICKeyActions.
        /// </summary>
        private void OnReturnToSystem(object obj)
        {
            if (ProgramContext.Current.IsReadOnlyMode)
            {
                MessageDialogManager.ShowReadOnlyMode();
                return;
            }

            ServiceLocator.Current.GetService<ICKeyActions>().ReturnCKeyToSystem(CKey);
        }

        /// <summary>
        /// The hand-out receipt is rebuilt from the key's current HandOut and a single
        /// PersonKeyItem. The person is found through the user linked to the key, then that user's
        /// employee record.
        /// </summary>
        private void OnReprintReceiptsHandOut(object obj)
        {
            DataModel.User user = ServiceLocator.Current.GetService<IUsersService>().GetUserByID(CKey.IDSystem, CKey.IDUser);
            DataModel.Person per = ServiceLocator.Current.GetService<IEmployeesService>().GetEmployeeByID(user.IDSystem, user.IDEmployee);

            ObservableCollection<HandOut> handOuts = new ObservableCollection<HandOut>();
            ObservableCollection<PersonKeyItem> keys = new ObservableCollection<PersonKeyItem>();

            PersonKeyItem pk = new PersonKeyItem()
            {
                IDKey = CKey.ID,
                ItemType = KeyListItemType.CKey,
                KeyName = CKey.Name,
                KeyMarking = CKey.Marking
            };

            handOuts.Add(CKey.HandOut);
            keys.Add(pk);

            // The three trailing arguments are passed as null.
            ServiceLocator.Current.GetService<IReportManager>().GenerateHandOutReport(handOuts, keys, per, null, null, null);
        }

        /// <summary>
        /// Returns early when the key has no HandOut, because the hand-in record is read from it.
        /// </summary>
        private void OnReprintReceiptsHandIn(object obj)
        {
            if (CKey.HandOut == null)
                return;
            // Unlike the hand-out reprint, the user comes from the hand-out record's IDUser and
            // not from the key's.
            DataModel.User user = ServiceLocator.Current.GetService<IUsersService>().GetUserByID(CKey.IDSystem, CKey.HandOut.IDUser);
            DataModel.Person per = ServiceLocator.Current.GetService<IEmployeesService>().GetEmployeeByID(user.IDSystem, user.IDEmployee);
            ObservableCollection<DataModel.HandIn> handIns = new ObservableCollection<DataModel.HandIn>();
            ObservableCollection<PersonKeyItem> keys = new ObservableCollection<PersonKeyItem>();

            PersonKeyItem pk = new PersonKeyItem()
            {
                IDKey = CKey.ID,
                ItemType = KeyListItemType.CKey,
                KeyName = CKey.Name,
                KeyMarking = CKey.Marking
            };

            handIns.Add(CKey.HandOut.HandIn);
            keys.Add(pk);

            // One hand-in and one key line make up the receipt for the employee found above.
            ServiceLocator.Current.GetService<IReportManager>().GenerateHandInReport(handIns, keys, per);
        }
        /* Actions */
        private void GetParameters()
        {
            // The parameter's Element must be a CKey; the cast throws for any other type.
            ShowContextMenuParameter parameters = ParameterManager.GetParameter<ShowContextMenuParameter>();

            CKey = (CKey)parameters.Element;
        }
        /* Messages */
        private void SubscribeToMessages()
        {
            // The second argument is passed as false.
            MessageManager.Subscribe<CKeyUpdatedMessage>(CKeyUpdated, false);
        }

        private void UnsubscribeToMessages()
        {
            MessageManager.Unsubscribe<CKeyUpdatedMessage>(CKeyUpdated);
        }

        /// <summary>
        /// Only a message for the same key ID replaces the held CKey, so the menu's CanX checks
        /// read the updated status and type. The right-based property is re-announced for every
        /// message, matching or not.
        /// </summary>
        private void CKeyUpdated(CKeyUpdatedMessage message)
        {
            if (message.CKey.ID == CKey.ID)
            {
                CKey = message.CKey;
            }

            Changed(nameof(CKeyLostBrokenInOutEnabled));
        }
    }
}
