/*
 * Backs the context menu shown for one employee. DeferredConstructor takes the Person from the
 * ShowContextMenuParameter, asks the keys-in-possession service whether that person holds any
 * keys, and then builds the menu's commands. Each command passes Employee to a service fetched
 * through ServiceLocator. Commands that change data first check read-only mode. Hand-in and
 * hand-out close this menu, leave a setup parameter in ParameterManager, and then switch the main
 * menu so the next screen can read that parameter.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.Commands;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.KeysInPossessionList;
using ElvoTor.DataModel.SubModel.Person;
using ElvoTor.Managers.Reports.Interfaces;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Managers.Views.Interfaces;
using ElvoTor.Messages.Persons;
using ElvoTor.Parameters;
using ElvoTor.Parameters.Cards;
using ElvoTor.Parameters.ContextMenu;
using ElvoTor.Parameters.HandOutIn;
using ElvoTor.Services.Interfaces;
using ElvoTor.UIModel.PersonKeyCylinder;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;
using ElvoTor.Views.HandOut;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.Persons
{
    public class ViewModelContextMenuEmployee : ViewModelBase
    {
		#region Initialization

        public ViewModelContextMenuEmployee()
		{
		}

		/// <summary>
		/// GetParameters must run before InitializeCommands, because the CanHandIn and CanHandOut
		/// predicates read Employee, which is null until GetParameters sets it.
		/// </summary>
		public override void DeferredConstructor()
        {
            GetParameters();
            InitializeCommands();
            CloseVisible = true;
        }

        public override void Dispose()
        {

        }

        #endregion

        #region Properties

        private Person _employee;
        public Person Employee
        {
            get { return _employee; }
            set { _employee = value; }
        }

        /// <summary>
        /// Setting this raises Changed so that bindings refresh. GetParameters sets it once, from
        /// the count of keys the employee holds in the current system.
        /// </summary>
        private bool _hasKeys = false;
        public bool HasKeys
        {
            get { return _hasKeys; }
            set
            {
                _hasKeys = value;
                Changed();
            }
        }

        /// <summary>
        /// Works like HasKeys, but counts only the keys the service returns as able to be marked
        /// lost.
        /// </summary>
        private bool _hasKeysToMarkAsLost = false;
        public bool HasKeysToMarkAsLost
        {
            get { return _hasKeysToMarkAsLost; }
            set
            {
                _hasKeysToMarkAsLost = value;
                Changed();
            }
        }
        /// <summary>
        /// Rights are checked again on every read, and no change notification is raised. The getter
        /// returns true if the user has either edit right; the second check runs only when the
        /// first fails.
        /// </summary>
        public bool HandInOutEnabled
        {
            get
            {
                if (ServiceLocator.Current.GetService<IUserRightsActions>().CheckEditUserRight(ElvoTor.Types.UserRights.UserRightItemType.CKeyHandInOutListLostBroken, false))
                    return true;

                return ServiceLocator.Current.GetService<IUserRightsActions>().CheckEditUserRight(ElvoTor.Types.UserRights.UserRightItemType.HandInOutUserKey, false);
            }
        }

        /// <summary>
        /// The menu element is cast straight to Person, so an element of another type throws
        /// InvalidCastException here. Both lookups use the current system ID with the employee's ID
        /// and IDUser, and each flag is true when the returned list has at least one item.
        /// </summary>
        private void GetParameters()
        {
            ShowContextMenuParameter showContextMenu = ParameterManager.GetParameter<ShowContextMenuParameter>();

            Employee = (Person)showContextMenu.Element;

            HasKeys = ServiceLocator.Current.GetService<IKeysInPossessionListService>().GetKeysInPossessionListBySystem(
                                    ProgramContext.Current.System.CurrentSystem.ID,
                                    Employee.ID,
                                    Employee.IDUser).Count > 0;

            HasKeysToMarkAsLost = ServiceLocator.Current.GetService<IKeysInPossessionListService>().GetKeysInPossessionToMarkAsLostBySystem(
                                    ProgramContext.Current.System.CurrentSystem.ID,
                                    Employee.ID,
                                    Employee.IDUser).Count > 0;
        }
        #endregion

        #region Commands

        private ICommand _showCardCommand;
        public ICommand ShowCardCommand
        {
            get { return _showCardCommand; }
            set { _showCardCommand = value; }
        }

        private ICommand _switchActiveCommand;
        public ICommand SwitchActiveCommand
        {
            get { return _switchActiveCommand; }
            set { _switchActiveCommand = value; }
        }

        private ICommand _handInCommand;
        public ICommand HandInCommand
        {
            get { return _handInCommand; }
            set { _handInCommand = value; }
        }

        private ICommand _handOutCommand;
        public ICommand HandOutCommand
        {
            get { return _handOutCommand; }
            set { _handOutCommand = value; }
        }

        private ICommand _viewAccessReportCommand;
        public ICommand ViewAccessReportCommand
        {
            get { return _viewAccessReportCommand; }
            set { _viewAccessReportCommand = value; }
        }

        private ICommand _markAsLostCommand;
        public ICommand MarkAsLostCommand
        {
            get { return _markAsLostCommand; }
            set { _markAsLostCommand = value; }
        }

        private ICommand _reprintReceiptsHandOutCommand;
        public ICommand ReprintReceiptsHandOutCommand
        {
            get { return _reprintReceiptsHandOutCommand; }
            set { _reprintReceiptsHandOutCommand = value; }
        }

		public ICommand ViewEventLogsCommand { get; private set; }

		/// <summary>
		/// ViewID is wrapped in CloseViewCommandParams so the close command targets this view. Only
		/// hand-in and hand-out get CanExecute predicates; the other relay commands are always
		/// enabled.
		/// </summary>
		private void InitializeCommands()
        {
            CloseViewCommandParams = new CloseViewCommandParams(ViewID);

            ShowCardCommand = new ShowCardCommand();

            SwitchActiveCommand = new RelayCommand(ExecuteSwitchActive);

            HandInCommand = new RelayCommand(ExecuteHandIn, CanHandIn);

            HandOutCommand = new RelayCommand(ExecuteHandOut, CanHandOut);

            ViewAccessReportCommand = new RelayCommand(ExecuteViewAccessReport);

            MarkAsLostCommand = new RelayCommand(ExecuteMarkAsLost);

            ReprintReceiptsHandOutCommand = new RelayCommand(ExecuteReprintReceiptsHandOut);

			ViewEventLogsCommand = new RelayCommand(ExecuteViewEventLogs);
		}

		private void ExecuteViewEventLogs(object parameter)
		{
			ServiceLocator.Current.GetService<IPersonActions>().ShowEventLogsCard(Employee);
		}

		/// <summary>
		/// Finds the hand-out record for one key the employee holds and sends it to the hand-out
		/// report. The key list is fetched again here instead of reusing HasKeys, so it reflects
		/// the current state.
		/// </summary>
		private void ExecuteReprintReceiptsHandOut(object parameter)
        {
            ObservableCollection<KeysInPossessionListItemAdapter> keysInPossession = ServiceLocator.Current.GetService<IKeysInPossessionListService>().GetKeysInPossessionListBySystem(
                                                                                                    ProgramContext.Current.System.CurrentSystem.ID, 
                                                                                                    Employee.ID,
                                                                                                    Employee.IDUser);

            HandOut lastHandOut = null;
            Person lastPerson = Employee;
			PersonKeyItem lastPersonKeyItem = null;

			// With two or more keys, for example three, the user picks one in a dialog. With
			// exactly one key, that key is used directly.
			if (keysInPossession.Count > 1)
            {
                // The dialog is given the employee through a ShowCardParameter. It reports the
                // chosen key back through a SelectedKeyHandOutReprintParameter.
                ParameterManager.AddParameter(new ShowCardParameter(Employee));
                ViewSelectHandedOutKeyToReprint winToShow = ServiceLocator.Current.GetService<IViewManager>().ShowViewDialog<ViewSelectHandedOutKeyToReprint>("c2eb0d9498d2659d48e32831218e6679a");

                // If no selection parameter exists after the dialog returns, nothing was chosen
                // and no report is made.
                if (!ParameterManager.ExistsParameter<SelectedKeyHandOutReprintParameter>())
                    return;

                SelectedKeyHandOutReprintParameter selectedKey = ParameterManager.GetParameter<SelectedKeyHandOutReprintParameter>();
                KeysInPossessionListItemAdapter param = selectedKey.KeyListItemAdapter;

				// The list item's type decides which key service to load the key from. A type that
				// is neither electronic nor mechanical leaves lastHandOut null, and the guard
				// below then stops the method.
				if (param.ID.ItemType == KeysInPossessionListItemType.ElectronicKey)
				{
					ElectronicKey ek = ServiceLocator.Current.GetService<IElectronicKeysService>().GetElectronicKeyByID(param.IDSystem, param.ID.ID);
					lastHandOut = ek.HandOut;
					// A PersonKeyItem is built from the loaded key's ID, name and markings. It
					// pairs with the hand-out for the report.
					lastPersonKeyItem = new PersonKeyItem { IDKey = ek.ID, ItemType = ElvoTor.DataModel.Lists.KeyList.KeyListItemType.ElectronicKey, KeyName = ek.Name, KeyMarking = ek.Marking, KeyAltMarking = ek.AltMarking };
				}
				else if (param.ID.ItemType == KeysInPossessionListItemType.MechanicalKey)
				{
					MechanicalKey mk = ServiceLocator.Current.GetService<IMechanicalKeysService>().GetMechanicalKeyByID(param.IDSystem, param.ID.ID);
					lastHandOut = mk.HandOut;
					lastPersonKeyItem = new PersonKeyItem { IDKey = mk.ID, ItemType = ElvoTor.DataModel.Lists.KeyList.KeyListItemType.MechanicalKey, KeyName = mk.Name, KeyMarking = mk.Marking, KeyAltMarking = mk.AltMarking };
				}
            }
            else
            {
                if (keysInPossession[0].ID.ItemType == KeysInPossessionListItemType.ElectronicKey)
                {
                    ElectronicKey ek = ServiceLocator.Current.GetService<IElectronicKeysService>().GetElectronicKeyByID(keysInPossession[0].IDSystem, keysInPossession[0].ID.ID);
                    lastHandOut = ek.HandOut;
					lastPersonKeyItem = new PersonKeyItem { IDKey = ek.ID, ItemType = ElvoTor.DataModel.Lists.KeyList.KeyListItemType.ElectronicKey, KeyName = ek.Name, KeyMarking = ek.Marking, KeyAltMarking = ek.AltMarking };
				}
				else if (keysInPossession[0].ID.ItemType == KeysInPossessionListItemType.MechanicalKey)
				{
					MechanicalKey mk = ServiceLocator.Current.GetService<IMechanicalKeysService>().GetMechanicalKeyByID(keysInPossession[0].IDSystem, keysInPossession[0].ID.ID);
					lastHandOut = mk.HandOut;
					lastPersonKeyItem = new PersonKeyItem { IDKey = mk.ID, ItemType = ElvoTor.DataModel.Lists.KeyList.KeyListItemType.MechanicalKey, KeyName = mk.Name, KeyMarking = mk.Marking, KeyAltMarking = mk.AltMarking };
				}
                else
                    return;
            }

            // This stops the method when the loaded key has no hand-out record, or when no key
            // type matched.
            if (lastHandOut == null || lastPerson == null)
                return;

            // The report receives parallel collections. Here each holds one entry, so the hand-out
            // and its key item share index 0.
            ObservableCollection<HandOut> lastHandOuts = new ObservableCollection<HandOut>();
			ObservableCollection<PersonKeyItem> lastPersonKeyItems = new ObservableCollection<PersonKeyItem>();

			lastHandOuts.Add(lastHandOut);
			lastPersonKeyItems.Add(lastPersonKeyItem);

			// The three null arguments are passed as they stand; this reprint supplies nothing for
			// them.
			ServiceLocator.Current.GetService<IReportManager>().GenerateHandOutReport(lastHandOuts, lastPersonKeyItems, lastPerson, null, null, null);
        }

        /// <summary>
        /// In read-only mode a dialog is shown and nothing is changed.
        /// </summary>
        private void ExecuteMarkAsLost(object parameter)
        {
            if (ProgramContext.Current.IsReadOnlyMode)
            {
                MessageDialogManager.ShowReadOnlyMode();
                return;
            }

            // The employee is added as a ShowCardParameter before MarkKeyAsLost runs, with the
            // same system, person and user IDs used in GetParameters.
            ParameterManager.AddParameter(new ShowCardParameter(Employee));

            ServiceLocator.Current.GetService<IPersonActions>().MarkKeyAsLost(
                    ProgramContext.Current.System.CurrentSystem.ID,
                    Employee.ID,
                    Employee.IDUser);
        }

        private void ExecuteViewAccessReport(object parameter)
        {
            // Unlike the other key calls, this one uses the employee's own IDSystem rather than
            // the current system's ID.
            ServiceLocator.Current.GetService<IPersonActions>().ShowKeyCylinderAccessReport(Employee.IDSystem, Employee.ID, Employee);
        }

        /// <summary>
        /// Toggles the employee between active and inactive, then sends a
        /// PersonStatusChangedMessage. A status other than Active or Inactive leaves the employee
        /// unchanged and sends no message.
        /// </summary>
        private void ExecuteSwitchActive(object parameter)
        {
            if (ProgramContext.Current.IsReadOnlyMode)
            {
                MessageDialogManager.ShowReadOnlyMode();
                return;
            }

            IEmployeeActions actions = ServiceLocator.Current.GetService<IEmployeeActions>();

            if (Employee.Status == PersonStatus.Inactive)
            {
                actions.ActivateEmployee(Employee);
                MessageManager.Send(new PersonStatusChangedMessage());
                return;
            }

            if (Employee.Status == PersonStatus.Active)
            {
                actions.DeactivateEmployee(Employee);
                MessageManager.Send(new PersonStatusChangedMessage());
                return;
            }
        }

        /// <summary>
        /// Read-only mode is checked first, then the employee's status. An inactive employee gets
        /// an information dialog, and no view is closed.
        /// </summary>
        private void ExecuteHandIn(object parameter)
        {
            if (ProgramContext.Current.IsReadOnlyMode)
            {
                MessageDialogManager.ShowReadOnlyMode();
                return;
            }

            if (Employee.Status == PersonStatus.Inactive)
            {
                MessageDialogManager.ShowInformation(LanguageManager["ca1d7c536289b6c20b658f2a31c753020"]);
                return;
            }

            // This menu is closed before the setup parameter is stored and the main menu is
            // changed. The label passed to ChangeMenuCommand selects the target menu entry.
            ViewManager.CloseView(ViewID);
            ParameterManager.AddParameter(new SetupHandInParameter(ElvoTor.Types.HandOutIn.HandInUISource.EmployeeListContextOptions, Employee));

            ChangeMenuCommand cmd = new ChangeMenuCommand();
            cmd.Execute(LanguageManager["LT499"]);
        }

        /// <summary>
        /// An empty KeyMarking disables hand-in. Any other value, including null, leaves it
        /// enabled, because null does not equal an empty string.
        /// </summary>
        private bool CanHandIn(object parameter)
        {
            if (Employee.KeyMarking == "")
                return false;

            return true;
        }

        /// <summary>
        /// Hand-out is enabled only for Active employees; Inactive and every other status disable
        /// it.
        /// </summary>
        private bool CanHandOut(object parameter)
        {
            if (Employee.Status != PersonStatus.Active)
                return false;

            return true;
        }

        /// <summary>
        /// CanHandOut is checked again because Execute can be called without the binding's
        /// CanExecute check. It runs before the read-only check, so a non-active employee returns
        /// silently, with no read-only dialog.
        /// </summary>
        private void ExecuteHandOut(object parameter)
        {
            if (!CanHandOut(parameter))
                return;

            if (ProgramContext.Current.IsReadOnlyMode)
            {
                MessageDialogManager.ShowReadOnlyMode();
                return;
            }

            ViewManager.CloseView(ViewID);
            // The operation is set to New and the source to the employee list context options, so
            // the hand-out screen starts a new hand-out for this employee.
            ParameterManager.AddParameter(new SetupHandOutParameter(ElvoTor.Types.HandOutIn.HandOutOperation.New, ElvoTor.Types.HandOutIn.HandOutUISource.EmployeeListContextOptions, Employee));

            ChangeMenuCommand cmd = new ChangeMenuCommand();
            cmd.Execute(LanguageManager["LT490"]);
        }
		#endregion
	}
}
