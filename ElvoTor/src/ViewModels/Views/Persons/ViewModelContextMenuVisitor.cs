/*
 * Backs the right-click menu shown for a visitor, a Person, in the visitor list.
 * DeferredConstructor reads the clicked visitor from a ShowContextMenuParameter, works out whether
 * the visitor holds any keys, and then builds the menu's commands. Each command acts on that one
 * Visitor. Hand-in and hand-out close this menu, leave a setup parameter in ParameterManager and
 * switch the main menu, so the view opened next can pick the parameter up. Reprint chooses one
 * handed-out key, asking the user when there are several, and sends that single hand-out to the
 * report manager.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;

using ElvoTor.Managers.Views;
using ElvoTor.Managers.Views.Interfaces;
using ElvoTor.DataModel;
using ElvoTor.Utils.Commands;
using ElvoTor.Context;
using ElvoTor.ViewModels.Bases;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Services.Interfaces;
using ElvoTor.Managers.Reports.Interfaces;
using ElvoTor.Parameters.Reports;
using ElvoTor.UIModel.PersonKeyCylinder;
using ElvoTor.Commands;
using ElvoTor.Parameters;
using ElvoTor.Parameters.HandOutIn;
using ElvoTor.Types;
using ElvoTor.Types.UserRights;
using ElvoTor.Types.HandOutIn;
using ElvoTor.Messages.Persons;
using ElvoTor.Views.HandOut;
using ElvoTor.Parameters.Cards;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Properties;
using ElvoTor.Parameters.ContextMenu;

namespace ElvoTor.ViewModels.Views.Persons
{
    /// <summary>
    /// Holds no state beyond the visitor and two key flags, and every command reads Visitor when it
    /// runs, so the commands are only usable after DeferredConstructor has run.
    /// </summary>
    public class ViewModelContextMenuVisitor : ViewModelBase
    {
        #region Constructors

        public ViewModelContextMenuVisitor()
        {

        }

        #endregion
        #region DefferedConstructor

        /// <summary>
        /// The order matters: LoadParameters sets Visitor, which the CanExecute predicates built by
        /// CreateCommands read as soon as a binding queries them.
        /// </summary>
        public override void DeferredConstructor()
        {
            LoadParameters();
            CreateCommands();
            HideControls();
        }
        #region Dispose

        public override void Dispose()
        {

        }

        #endregion

        #endregion
        #region Properties

        #region Visitor

        /// <summary>
        /// Stays null until LoadParameters runs, and none of the commands check for null before
        /// reading its fields.
        /// </summary>
        private Person m_Visitor = null;

        /// <summary>
        /// The setter raises no change notification, unlike HasKeys and HasKeysToMarkAsLost, so
        /// bindings to Visitor only see the value it had when they first read it.
        /// </summary>
        public Person Visitor
        {
            get
            {
                return m_Visitor;
            }
            set
            {
                m_Visitor = value;
            }
        }

        #endregion

        #region HasKeys

        private bool m_HasKeys;

        /// <summary>
        /// True when the visitor has at least one key in possession in the current system, as
        /// computed in LoadParameters; setting it raises Changed so bound menu items refresh.
        /// </summary>
        public bool HasKeys
        {
            get
            {
                return m_HasKeys;
            }
            set
            {
                m_HasKeys = value;
                Changed("HasKeys");
            }
        }

        #endregion

        #region HasKeysToMarkAsLost

        private bool m_HasKeysToMarkAsLost;

        /// <summary>
        /// True when at least one of the visitor's keys can be marked as lost, as computed in
        /// LoadParameters; setting it raises Changed for bindings.
        /// </summary>
        public bool HasKeysToMarkAsLost
        {
            get
            {
                return m_HasKeysToMarkAsLost;
            }
            set
            {
                m_HasKeysToMarkAsLost = value;
                Changed("HasKeysToMarkAsLost");
            }
        }

        #endregion

        #endregion
        #region Initialization

        /// <summary>
        /// Despite the name, this only makes the close control visible.
        /// </summary>
        private void HideControls()
        {
            CloseVisible = true;
        }

        #endregion
        #region Commands

        #region ShowCard

        public ICommand ShowCardCommand { get; set; }

        #endregion
        #region SwitchActive

        public ICommand SwitchActiveCommand { get; set; }

        #endregion
        #region HandIn

        public ICommand HandInCommand { get; set; }

        #endregion
        #region HandOut

        public ICommand HandOutCommand { get; set; }

        #endregion
        #region ViewAccessReport

        public ICommand ViewAccessReportCommand { get; set; }

        #endregion
        #region MarkAsLost

        public ICommand MarkAsLostCommand { get; set; }

        #endregion
        #region ReprintReceiptsHandOut

        public ICommand ReprintReceiptsHandOutCommand { get; set; }

        #endregion
        private void CreateCommands()
        {
            // Carries this view's ViewID so the close command shuts this menu rather than another
            // view.
            CloseViewCommandParams = new CloseViewCommandParams(ViewID);
            ShowCardCommand = new ShowCardCommand();
            SwitchActiveCommand = new RelayCommand(ExecuteSwitchActiveCommand);
            // Only hand-in and hand-out get CanExecute predicates; the other relay commands can
            // always run, and their handlers do their own checks.
            HandInCommand = new RelayCommand(ExecuteHandInCommand, CanExecuteHandInCommand);
            HandOutCommand = new RelayCommand(ExecuteHandOutCommand, CanExecuteHandOutCommand);
            ViewAccessReportCommand = new RelayCommand(ExecuteViewAccessReportCommand);
            MarkAsLostCommand = new RelayCommand(ExecuteMarkAsLostCommand);
            ReprintReceiptsHandOutCommand = new RelayCommand(ExecuteReprintReceiptsHandOutCommand);
        }

        /// <summary>
        /// Finds the single hand-out to reprint and builds a PersonKeyItem that describes its key,
        /// then passes both to GenerateHandOutReport. With several key lines the user picks one in
        /// a dialog, and with exactly one it is used directly.
        /// </summary>
        private void ExecuteReprintReceiptsHandOutCommand(object obj)
        {
            // Get all keylines
            ObservableCollection<ElvoTor.DataModel.Lists.KeysInPossessionList.KeysInPossessionListItemAdapter> l_KeyLines = ServiceLocator.Current.GetService<IKeysInPossessionListService>().GetKeysInPossessionListBySystem(ProgramContext.Current.System.CurrentSystem.ID, Visitor.ID, Visitor.IDUser);

            // Must choose a keyline if more then one has been found
            DataModel.HandOut l_SelectedHandOut = null;
            // Always the visitor, so the person-null check further down only matters if Visitor is
            // null.
            Person l_SelectedPerson = Visitor;
            PersonKeyItem l_PersonKeyItemFound = null;

            // For example, three key lines open the selection dialog, while one line skips the
            // dialog and is resolved by the electronic or mechanical branch below.
            if (l_KeyLines.Count > 1)
            {
                #region Select keyline

                // Show card
                ParameterManager.AddParameter(new ShowCardParameter(Visitor));

                // Show view
                var l_ViewSelectHandedOutKeysToReprintView = ServiceLocator.Current.GetService<IViewManager>().ShowViewDialog<ViewSelectHandedOutKeyToReprint>(Resources.ViewTitleSelectHandedKeyToPrint);

                // The dialog leaves a SelectedKeyHandOutReprintParameter only when a key was
                // chosen, so its absence means the user cancelled and nothing is printed.
                if (!ParameterManager.ExistsParameter<SelectedKeyHandOutReprintParameter>())
                {
                    return;
                }

                // Get selected keyline
                var l_SelectedKeyline = ParameterManager.GetParameter<SelectedKeyHandOutReprintParameter>().KeyListItemAdapter;

                // The chosen line's item type decides which key service is queried. Any type other
                // than electronic or mechanical leaves the hand-out null, so the method returns at
                // the null check without printing.
                if (l_SelectedKeyline.ID.ItemType == ElvoTor.DataModel.Lists.KeysInPossessionList.KeysInPossessionListItemType.ElectronicKey)
                {
                    var l_SelectedElectronicKey = ServiceLocator.Current.GetService<IElectronicKeysService>().GetElectronicKeyByID(l_SelectedKeyline.IDSystem, l_SelectedKeyline.ID.ID);

                    l_SelectedHandOut = l_SelectedElectronicKey.HandOut;

                    // Converts the key-in-possession item type into the matching key-list item
                    // type expected by the report, copying name and markings from the loaded key.
                    l_PersonKeyItemFound = new PersonKeyItem()
                    {
                        IDKey = l_SelectedElectronicKey.ID,
                        ItemType = ElvoTor.DataModel.Lists.KeyList.KeyListItemType.ElectronicKey,
                        KeyName = l_SelectedElectronicKey.Name,
                        KeyMarking = l_SelectedElectronicKey.Marking,
                        KeyAltMarking = l_SelectedElectronicKey.AltMarking
                    };
                }
                else if (l_SelectedKeyline.ID.ItemType == ElvoTor.DataModel.Lists.KeysInPossessionList.KeysInPossessionListItemType.MechanicalKey)
                {
                    var l_SelectedMechanicalKey = ServiceLocator.Current.GetService<IMechanicalKeysService>().GetMechanicalKeyByID(l_SelectedKeyline.IDSystem, l_SelectedKeyline.ID.ID);

                    l_SelectedHandOut = l_SelectedMechanicalKey.HandOut;

                    l_PersonKeyItemFound = new PersonKeyItem()
                    {
                        IDKey = l_SelectedMechanicalKey.ID,
                        ItemType = ElvoTor.DataModel.Lists.KeyList.KeyListItemType.MechanicalKey,
                        KeyName = l_SelectedMechanicalKey.Name,
                        KeyMarking = l_SelectedMechanicalKey.Marking,
                        KeyAltMarking = l_SelectedMechanicalKey.AltMarking
                    };
                }
                #endregion
            }
            else if (l_KeyLines[0].ID.ItemType == ElvoTor.DataModel.Lists.KeysInPossessionList.KeysInPossessionListItemType.ElectronicKey)
            {
                var l_ElectronicKey = ServiceLocator.Current.GetService<IElectronicKeysService>().GetElectronicKeyByID(l_KeyLines[0].IDSystem, l_KeyLines[0].ID.ID);

                l_SelectedHandOut = l_ElectronicKey.HandOut;

                l_PersonKeyItemFound = new PersonKeyItem()
                {
                    IDKey = l_ElectronicKey.ID,
                    ItemType = ElvoTor.DataModel.Lists.KeyList.KeyListItemType.ElectronicKey,
                    KeyName = l_ElectronicKey.Name,
                    KeyMarking = l_ElectronicKey.Marking,
                    KeyAltMarking = l_ElectronicKey.AltMarking
                };
            }
            else if (l_KeyLines[0].ID.ItemType == ElvoTor.DataModel.Lists.KeysInPossessionList.KeysInPossessionListItemType.MechanicalKey)
            {
                var l_MechanicalKey = ServiceLocator.Current.GetService<IMechanicalKeysService>().GetMechanicalKeyByID(l_KeyLines[0].IDSystem, l_KeyLines[0].ID.ID);

                l_SelectedHandOut = l_MechanicalKey.HandOut;

                l_PersonKeyItemFound = new PersonKeyItem()
                {
                    IDKey = l_MechanicalKey.ID,
                    ItemType = ElvoTor.DataModel.Lists.KeyList.KeyListItemType.MechanicalKey,
                    KeyName = l_MechanicalKey.Name,
                    KeyMarking = l_MechanicalKey.Marking,
                    KeyAltMarking = l_MechanicalKey.AltMarking
                };
            }
            else
            {
                // A single line of another item type has no hand-out to print.
                return;
            }

            // A key with no HandOut record cannot produce a receipt, so the method ends silently.
            if (l_SelectedHandOut == null || l_SelectedPerson == null)
            {
                return;
            }

            // The report takes hand-outs and key items as two parallel collections; each holds one
            // entry here, so index 0 in one matches index 0 in the other.
            ObservableCollection<DataModel.HandOut> l_HandOuts = new ObservableCollection<DataModel.HandOut>();
            ObservableCollection<PersonKeyItem> l_PersonKeyItems = new ObservableCollection<PersonKeyItem>();
            l_HandOuts.Add(l_SelectedHandOut);
            l_PersonKeyItems.Add(l_PersonKeyItemFound);

            ServiceLocator.Current.GetService<IReportManager>().GenerateHandOutReport(l_HandOuts, l_PersonKeyItems, l_SelectedPerson, null, null, null);
        }

        /// <summary>
        /// Read-only mode blocks the change before anything else happens. The ShowCardParameter is
        /// added before MarkKeyAsLost so that any view opened by that action can show the visitor's
        /// card.
        /// </summary>
        private void ExecuteMarkAsLostCommand(object obj)
        {
            if (ProgramContext.Current.IsReadOnlyMode == true)
            {
                MessageDialogManager.ShowReadOnlyMode();
                return;
            }

            ParameterManager.AddParameter(new ShowCardParameter(Visitor));
            ServiceLocator.Current.GetService<IPersonActions>().MarkKeyAsLost(ProgramContext.Current.System.CurrentSystem.ID, Visitor.ID, Visitor.IDUser);
        }

        private void ExecuteViewAccessReportCommand(object obj)
        {
            // Uses the visitor's own IDSystem, whereas the other lookups in this class use the
            // current system's ID.
            ServiceLocator.Current.GetService<IPersonActions>().ShowKeyCylinderAccessReport(Visitor.IDSystem, Visitor.ID, Visitor);
        }

        /// <summary>
        /// Toggles the visitor: Inactive becomes Active and Active becomes Inactive. Any other
        /// status changes nothing and sends no message.
        /// </summary>
        private void ExecuteSwitchActiveCommand(object obj)
        {
            if (ProgramContext.Current.IsReadOnlyMode == true)
            {
                MessageDialogManager.ShowReadOnlyMode();
                return;
            }

            IVisitorActions l_VisitorActions = ServiceLocator.Current.GetService<IVisitorActions>();

            if (Visitor.Status == ElvoTor.DataModel.SubModel.Person.PersonStatus.Inactive)
            {
                l_VisitorActions.ActivateVisitor(Visitor);
                // Tells listening views that a person's status changed so they can refresh their
                // lists.
                MessageManager.Send(new PersonStatusChangedMessage());
                return;
            }

            if (Visitor.Status == ElvoTor.DataModel.SubModel.Person.PersonStatus.Active)
            {
                l_VisitorActions.DeactivateVisitor(Visitor);
                MessageManager.Send(new PersonStatusChangedMessage());
                return;
            }
        }
        private void ExecuteHandInCommand(object obj)
        {
            // Checks run in this order: the hand-in/out user right, then read-only mode, then the
            // visitor's status; the first failing check stops the command.
            if (ServiceLocator.Current.GetService<IUserRightsActions>().CheckEditUserRight(UserRightItemType.HandInOutUserKey, true) == false)
            {
                return;
            }

            if (ProgramContext.Current.IsReadOnlyMode == true)
            {
                MessageDialogManager.ShowReadOnlyMode();
                return;
            }

            if (Visitor.Status == ElvoTor.DataModel.SubModel.Person.PersonStatus.Inactive)
            {
                MessageDialogManager.ShowInformation(LanguageManager[Resources.MessageInactivePersonHandin]);
                return;
            }

            // Closes the context menu before switching views, so the menu is gone when the hand-in
            // view opens.
            ViewManager.CloseView(ViewID);

            // Must be added before the menu change so the hand-in view can find it and know it was
            // started from the visitor list for this visitor.
            ParameterManager.AddParameter(new SetupHandInParameter(HandInUISource.VisitorListContextOptions, Visitor));
            new ChangeMenuCommand().Execute(LanguageManager["LT499"]);
        }
        private bool CanExecuteHandInCommand(object obj)
        {
            // Only an empty KeyMarking disables hand-in; a null marking is not equal to
            // string.Empty, so it leaves the command enabled.
            if (Visitor.KeyMarking == string.Empty)
            {
                return false;
            }
            return true;
        }

        private bool CanExecuteHandOutCommand(object obj)
        {
            // Only Active visitors can receive keys; Inactive and any other status disable
            // hand-out.
            if (Visitor.Status != ElvoTor.DataModel.SubModel.Person.PersonStatus.Active)
            {
                return false;
            }
            return true;
        }
        private void ExecuteHandOutCommand(object obj)
        {
            if (ServiceLocator.Current.GetService<IUserRightsActions>().CheckEditUserRight(UserRightItemType.HandInOutUserKey, true) == false)
            {
                return;
            }

            // Repeats the CanExecute test because the handler can be called without the predicate
            // having been checked first.
            if (CanExecuteHandOutCommand(obj) == false)
            {
                return;
            }

            if (ProgramContext.Current.IsReadOnlyMode == true)
            {
                MessageDialogManager.ShowReadOnlyMode();
                return;
            }

            // Closes this menu first, then leaves the setup parameter for the hand-out view before
            // switching the main menu to it.
            ViewManager.CloseView(ViewID);

            ParameterManager.AddParameter(new SetupHandOutParameter(HandOutOperation.New, HandOutUISource.VisitorListContextOptions, Visitor));
            new ChangeMenuCommand().Execute(LanguageManager["LT490"]);
        }
        #endregion
        #region Loader

        private void LoadParameters()
        {
            // Element is cast straight to Person, so a parameter holding any other kind of element
            // throws InvalidCastException here.
            var l_Parameter = ParameterManager.GetParameter<ShowContextMenuParameter>();
            Visitor = (Person)l_Parameter.Element;

            // Passes 0 as the user ID, whereas the reprint command passes Visitor.IDUser, so the
            // two lookups can return different key lines. A count of 0 gives false.
            HasKeys = ServiceLocator.Current.GetService<IKeysInPossessionListService>().GetKeysInPossessionListBySystem(ProgramContext.Current.System.CurrentSystem.ID, Visitor.ID, 0).Count > 0;
            HasKeysToMarkAsLost = ServiceLocator.Current.GetService<IKeysInPossessionListService>().GetKeysInPossessionToMarkAsLostBySystem(ProgramContext.Current.System.CurrentSystem.ID, Visitor.ID, 0).Count > 0;
        }

        #endregion
    }
}
