/*
 * Drives the context menu for one mechanical key, offering hand-out, edit of a hand-out, hand-in,
 * event logs, lost and broken marking, return to system, an access report and receipt reprints.
 * DeferredConstructor first resolves the key from the pending ShowContextMenuParameter and then
 * wires the commands, so every handler reads the MechanicalKey set there. Hand-out, edit and
 * hand-in gate on key status, recheck the user right and read-only mode, and close this menu. They
 * then stage a setup parameter through ParameterManager and switch the menu. The remaining actions
 * hand the key to key-action or report services.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.Commands;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.Managers.Fragments.Interfaces;
using ElvoTor.Managers.Reports.Interfaces;
using ElvoTor.Parameters.ContextMenu;
using ElvoTor.Parameters.HandOutIn;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Fragments;
using ElvoTor.Types.Keys;
using ElvoTor.Types.UserRights;
using ElvoTor.UIModel.PersonKeyCylinder;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Types.HandOutIn;
using ElvoTor.DataModel.SubModel.Person;
using System.Collections.ObjectModel;

namespace ElvoTor.ViewModels.Views.Keys
{
    public class ViewModelContextMenuMechanicalKey : ViewModelBase
    {
        private MechanicalKey _MechanicalKey;
        private KeyListItemMechanicalKeyAdapter _KeyListItemMechanicalKeyAdapter;
        private System.Windows.Input.ICommand _ShowCardCommand;
        private System.Windows.Input.ICommand _EditHandoutCommand;
        private System.Windows.Input.ICommand _HandoutCommand;
        private System.Windows.Input.ICommand _HandinCommand;
        private System.Windows.Input.ICommand _ViewEventLogsCommand;
        private System.Windows.Input.ICommand _MarkAsLostCommand;
        private System.Windows.Input.ICommand _MarkAsBrokenCommand;
        private System.Windows.Input.ICommand _ReturnToSystemCommand;
        private System.Windows.Input.ICommand _ViewAccessReportCommand;
        private System.Windows.Input.ICommand _ReprintReceiptsHandOutCommand;
        private System.Windows.Input.ICommand _ReprintReceiptsHandInCommand;

        public ViewModelContextMenuMechanicalKey()
        {
        }

        public override void DeferredConstructor()
        {
            SetupViewModel();
            SetupCommands();
            SetViewHeader();
        }

        public override void Dispose() { }

        public MechanicalKey MechanicalKey { get => _MechanicalKey; set => _MechanicalKey = value; }
        public KeyListItemMechanicalKeyAdapter KeyListItemMechanicalKeyAdapter { get => _KeyListItemMechanicalKeyAdapter; set => _KeyListItemMechanicalKeyAdapter = value; }

        private void SetViewHeader()
        {
            CloseVisible = true;
        }

        /// <summary>
        /// This dereferences KeyHolder without a null check. Handin_Execute calls it only after
        /// Handin_CanExecute has confirmed the key is HandedOut.
        /// </summary>
        private bool IsHolderInactive()
        {
            return MechanicalKey.KeyHolder.Status == PersonStatus.Inactive;
        }

        #region Properties

        /// <summary>
        /// Each of these flags queries IUserRightsActions on every read and passes false as the
        /// second argument, where the matching execute handlers pass true. Nothing is cached, and
        /// these getters raise no change notification.
        /// </summary>
        public bool KeyLostEnabled
        {
            get
            {
                return ServiceLocator.Current.GetService<IUserRightsActions>().CheckEditUserRight(UserRightItemType.KeyLost, false);
            }
        }
        public bool KeyBrokenEnabled
        {
            get
            {
                return ServiceLocator.Current.GetService<IUserRightsActions>().CheckEditUserRight(UserRightItemType.KeyBroken, false);
            }
        }
        public bool KeyEventsEnabled
        {
            get
            {
                return ServiceLocator.Current.GetService<IUserRightsActions>().CheckEditUserRight(UserRightItemType.KeyEvent, false);
            }
        }
        public bool PrintKeyReportEnabled
        {
            get
            {
                return ServiceLocator.Current.GetService<IUserRightsActions>().CheckEditUserRight(UserRightItemType.PrintKeyReport, false);
            }
        }
        /// <summary>
        /// This is the same right that the hand-out, edit and hand-in handlers check before acting.
        /// </summary>
        public bool HandInOutUserKeyEnabled
        {
            get
            {
                return ServiceLocator.Current.GetService<IUserRightsActions>().CheckEditUserRight(UserRightItemType.HandInOutUserKey, false);
            }
        }

        #endregion

        /// <summary>
        /// The setters are private, and the commands are assigned once in SetupCommands.
        /// </summary>
        public System.Windows.Input.ICommand ShowCardCommand { get => _ShowCardCommand; private set => _ShowCardCommand = value; }
        public System.Windows.Input.ICommand EditHandoutCommand { get => _EditHandoutCommand; private set => _EditHandoutCommand = value; }
        public System.Windows.Input.ICommand HandoutCommand { get => _HandoutCommand; private set => _HandoutCommand = value; }
        public System.Windows.Input.ICommand HandinCommand { get => _HandinCommand; private set => _HandinCommand = value; }
        public System.Windows.Input.ICommand ViewEventLogsCommand { get => _ViewEventLogsCommand; private set => _ViewEventLogsCommand = value; }
        public System.Windows.Input.ICommand MarkAsLostCommand { get => _MarkAsLostCommand; private set => _MarkAsLostCommand = value; }
        public System.Windows.Input.ICommand MarkAsBrokenCommand { get => _MarkAsBrokenCommand; private set => _MarkAsBrokenCommand = value; }
        public System.Windows.Input.ICommand ReturnToSystemCommand { get => _ReturnToSystemCommand; private set => _ReturnToSystemCommand = value; }
        public System.Windows.Input.ICommand ViewAccessReportCommand { get => _ViewAccessReportCommand; private set => _ViewAccessReportCommand = value; }
        public System.Windows.Input.ICommand ReprintReceiptsHandOutCommand { get => _ReprintReceiptsHandOutCommand; private set => _ReprintReceiptsHandOutCommand = value; }
        public System.Windows.Input.ICommand ReprintReceiptsHandInCommand { get => _ReprintReceiptsHandInCommand; private set => _ReprintReceiptsHandInCommand = value; }

        private void SetupViewModel()
        {
            ShowContextMenuParameter parameterObject = ParameterManager.GetParameter<ShowContextMenuParameter>();
            KeyListItemMechanicalKeyAdapter = (KeyListItemMechanicalKeyAdapter)parameterObject.Element;
            MechanicalKey = KeyListItemMechanicalKeyAdapter.UnderlyingMechanicalKey;
        }

        private void SetupCommands()
        {
            this.CloseViewCommandParams = new CloseViewCommandParams(this.ViewID);
            this.ShowCardCommand = new ShowCardCommand();
            // Only the hand-in and hand-out commands get a CanExecute. The rest always report
            // executable and rely on the checks inside their handlers.
            this.EditHandoutCommand = new RelayCommand(EditHandout_Execute, EditHandout_CanExecute);
            this.HandoutCommand = new RelayCommand(Handout_Execute, Handout_CanExecute);
            this.HandinCommand = new RelayCommand(Handin_Execute, Handin_CanExecute);
            this.ViewEventLogsCommand = new RelayCommand(ViewEventLogs_Execute);
            this.MarkAsLostCommand = new RelayCommand(MarkAsLost_Execute);
            this.MarkAsBrokenCommand = new RelayCommand(MarkAsBroken_Execute);
            this.ReturnToSystemCommand = new RelayCommand(ReturnToSystem_Execute);
            this.ReprintReceiptsHandOutCommand = new RelayCommand(ReprintReceiptsHandOut_Execute);
            this.ReprintReceiptsHandInCommand = new RelayCommand(ReprintReceiptsHandIn_Execute);
            this.ViewAccessReportCommand = new RelayCommand(ViewAccessReport_Execute);
        }

        /// <summary>
        /// Hand-out is allowed only for a key with status InStock. Any other status, for example
        /// HandedOut, gives false.
        /// </summary>
        private bool Handout_CanExecute(object obj)
        {
            if (this.MechanicalKey.Status != KeyStatus.InStock)
            {
                return false;
            }

            return true;
        }

        private void Handout_Execute(object obj)
        {
            // The right and status checks run again here because ICommand.Execute can be invoked
            // without CanExecute being consulted first.
            if (!ServiceLocator.Current.GetService<IUserRightsActions>().CheckEditUserRight(UserRightItemType.HandInOutUserKey, true)) return;
            if (!Handout_CanExecute(obj)) return;

            // Read-only mode is tested only after the right and status pass, so the read-only
            // message appears only for a key that could otherwise be handed out.
            if (ProgramContext.Current.IsReadOnlyMode)
            {
                MessageDialogManager.ShowReadOnlyMode();
                return;
            }

            // The context menu closes before navigation starts, and from here on no early return
            // remains.
            this.ViewManager.CloseView(this.ViewID);

            // The UI source follows the current fragment of the "Main" slot: Lockchart gives
            // LockchartKeyListContextOptions, and any other fragment type gives
            // KeyListContextOptions.
            if (ServiceLocator.Current.GetService<IFragmentManager>().GetSlot("Main").CurrentFragment.FragmentType == FragmentType.Lockchart)
                ParameterManager.AddParameter(new SetupHandOutParameter(HandOutOperation.New, HandOutUISource.LockchartKeyListContextOptions, this.MechanicalKey));
            else
                ParameterManager.AddParameter(new SetupHandOutParameter(HandOutOperation.New, HandOutUISource.KeyListContextOptions, this.MechanicalKey));

            // The setup parameter is staged before the menu change, through the same
            // ParameterManager this view model reads its own parameter from. Hand-out and edit use
            // the same menu key and differ only in HandOutOperation.
            new ChangeMenuCommand().Execute(this.LanguageManager["LT490"]);
        }

        /// <summary>
        /// Editing needs a HandedOut key that also carries a positive IDHandOut. For example, a
        /// HandedOut key with IDHandOut 0 returns false, and the edit command stays disabled.
        /// </summary>
        private bool EditHandout_CanExecute(object obj)
        {
            if (this.MechanicalKey.Status != KeyStatus.HandedOut)
            {
                return false;
            }

            if (this.MechanicalKey.IDHandOut <= 0)
            {
                return false;
            }

            return true;
        }

        private void EditHandout_Execute(object obj)
        {
            if (!ServiceLocator.Current.GetService<IUserRightsActions>().CheckEditUserRight(UserRightItemType.HandInOutUserKey, true)) return;
            if (!EditHandout_CanExecute(obj)) return;

            if (ProgramContext.Current.IsReadOnlyMode)
            {
                MessageDialogManager.ShowReadOnlyMode();
                return;
            }

            this.ViewManager.CloseView(this.ViewID);

            if (ServiceLocator.Current.GetService<IFragmentManager>().GetSlot("Main").CurrentFragment.FragmentType == FragmentType.Lockchart)
                ParameterManager.AddParameter(new SetupHandOutParameter(HandOutOperation.Edit, HandOutUISource.LockchartKeyListContextOptions, this.MechanicalKey));
            else
                ParameterManager.AddParameter(new SetupHandOutParameter(HandOutOperation.Edit, HandOutUISource.KeyListContextOptions, this.MechanicalKey));

            new ChangeMenuCommand().Execute(this.LanguageManager["LT490"]);
        }

        /// <summary>
        /// Hand-in needs only the HandedOut status and, unlike edit, does not look at IDHandOut.
        /// </summary>
        private bool Handin_CanExecute(object obj)
        {
            if (this.MechanicalKey.Status != KeyStatus.HandedOut)
            {
                return false;
            }

            return true;
        }

        private void Handin_Execute(object obj)
        {
            if (!ServiceLocator.Current.GetService<IUserRightsActions>().CheckEditUserRight(UserRightItemType.HandInOutUserKey, true)) return;
            if (!Handin_CanExecute(obj)) return;

            if (ProgramContext.Current.IsReadOnlyMode)
            {
                MessageDialogManager.ShowReadOnlyMode();
                return;
            }

            // The inactive-holder refusal comes after the read-only check and before CloseView, so
            // the menu stays open when hand-in is refused.
            if (this.IsHolderInactive())
            {
                MessageDialogManager.ShowInformation(this.LanguageManager["Msg_Cannot_PerformHandIn_Holder_IsInactive"]);
                return;
            }

            this.ViewManager.CloseView(this.ViewID);

            // The hand-in parameter carries no operation, only the UI source and the key.
            if (ServiceLocator.Current.GetService<IFragmentManager>().GetSlot("Main").CurrentFragment.FragmentType == FragmentType.Lockchart)
                ParameterManager.AddParameter(new SetupHandInParameter(HandInUISource.LockchartKeyListContextOptions, MechanicalKey));
            else
                ParameterManager.AddParameter(new SetupHandInParameter(HandInUISource.KeyListContextOptions, MechanicalKey));

            // Hand-in switches to a different menu key from hand-out and edit.
            new ChangeMenuCommand().Execute(this.LanguageManager["LT499"]);
        }

        /// <summary>
        /// Event logs, lost and broken each check their own right with true, then the read-only
        /// gate, and then pass the key to IMechanicalKeyActions.
        /// </summary>
        private void ViewEventLogs_Execute(object obj)
        {
            if (!ServiceLocator.Current.GetService<IUserRightsActions>().CheckEditUserRight(UserRightItemType.KeyEvent, true)) return;
            if (ProgramContext.Current.IsReadOnlyMode)
            {
                MessageDialogManager.ShowReadOnlyMode();
                return;
            }

            ServiceLocator.Current.GetService<IMechanicalKeyActions>().ShowEventLogsCard(MechanicalKey);
        }

        private void MarkAsLost_Execute(object obj)
        {
            if (!ServiceLocator.Current.GetService<IUserRightsActions>().CheckEditUserRight(UserRightItemType.KeyLost, true)) return;
            if (ProgramContext.Current.IsReadOnlyMode)
            {
                MessageDialogManager.ShowReadOnlyMode();
                return;
            }

            // The second argument to MarkKeyAsLost is passed as null.
            ServiceLocator.Current.GetService<IMechanicalKeyActions>().MarkKeyAsLost(this.MechanicalKey, null);
        }

        private void MarkAsBroken_Execute(object obj)
        {
            if (!ServiceLocator.Current.GetService<IUserRightsActions>().CheckEditUserRight(UserRightItemType.KeyBroken, true)) return;
            if (ProgramContext.Current.IsReadOnlyMode)
            {
                MessageDialogManager.ShowReadOnlyMode();
                return;
            }

            ServiceLocator.Current.GetService<IMechanicalKeyActions>().MarkKeyAsBroken(this.MechanicalKey);
        }

        /// <summary>
        /// Only the read-only gate applies here before the key is handed to ReturnToSystem.
        /// </summary>
        private void ReturnToSystem_Execute(object obj)
        {
            if (ProgramContext.Current.IsReadOnlyMode)
            {
                MessageDialogManager.ShowReadOnlyMode();
                return;
            }

            ServiceLocator.Current.GetService<IMechanicalKeyActions>().ReturnToSystem(this.MechanicalKey);
        }

        /// <summary>
        /// The report call takes collections, so the key's hand-out and a PersonKeyItem built from
        /// the key's ID, name and markings are each wrapped in a one-element collection. The key's
        /// current holder is passed as the person, and the last three arguments are null. Neither
        /// reprint checks rights or read-only mode.
        /// </summary>
        private void ReprintReceiptsHandOut_Execute(object obj)
        {
            ObservableCollection<HandOut> handOutCollection = new ObservableCollection<HandOut>();
            ObservableCollection<PersonKeyItem> personKeyCylinderCollection = new ObservableCollection<PersonKeyItem>();
            PersonKeyItem personKeyCylinder = new PersonKeyItem()
            {
                IDKey = this.MechanicalKey.ID,
                ItemType = KeyListItemType.MechanicalKey,
                KeyName = this.MechanicalKey.Name,
                KeyMarking = this.MechanicalKey.Marking,
                KeyAltMarking = this.MechanicalKey.AltMarking
            };


            // HandOut is added as it stands, so a key without one puts a null entry into the
            // collection.
            handOutCollection.Add(this.MechanicalKey.HandOut);
            personKeyCylinderCollection.Add(personKeyCylinder);

            ServiceLocator.Current.GetService<IReportManager>().GenerateHandOutReport(handOutCollection, personKeyCylinderCollection, this.MechanicalKey.KeyHolder, null, null, null);
        }

        private void ReprintReceiptsHandIn_Execute(object obj)
        {
            // Both the person lookup and the hand-in come from HandOut, so the method returns
            // without output when the key has none.
            if (this.MechanicalKey.HandOut == null) return;
            // The person is looked up by the key's system ID and the hand-out's IDPerson rather
            // than taken from KeyHolder.
            Person person = ServiceLocator.Current.GetService<IPersonsService>().GetPersonByID(this.MechanicalKey.IDSystem, this.MechanicalKey.HandOut.IDPerson);
            ObservableCollection<DataModel.HandIn> handInCollection = new ObservableCollection<DataModel.HandIn>();
            ObservableCollection<PersonKeyItem> personKeyCylinderCollection = new ObservableCollection<PersonKeyItem>();
            PersonKeyItem personKeyCylinder = new PersonKeyItem()
            {
                IDKey = this.MechanicalKey.ID,
                ItemType = KeyListItemType.MechanicalKey,
                KeyName = this.MechanicalKey.Name,
                KeyMarking = this.MechanicalKey.Marking,
                KeyAltMarking = this.MechanicalKey.AltMarking
            };

            // The hand-out's HandIn is added as it stands and may be null.
            handInCollection.Add(this.MechanicalKey.HandOut.HandIn);
            personKeyCylinderCollection.Add(personKeyCylinder);

            ServiceLocator.Current.GetService<IReportManager>().GenerateHandInReport(handInCollection, personKeyCylinderCollection, person);
        }

        /// <summary>
        /// The access report opens with no right check and no read-only check.
        /// </summary>
        private void ViewAccessReport_Execute(object obj)
        {
            ServiceLocator.Current.GetService<IMechanicalKeyActions>().ShowMechanicalKeyAccessCylinderListReport(this.MechanicalKey);
        }


    }
}
