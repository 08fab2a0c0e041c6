/*
 * Backs a card that lists the items of one cylinder firmware upgrade session. DeferredConstructor
 * reads the session from the UpgradeFirmwareSessionParameter, creates the close and change-columns
 * commands, and shows the close button. It then fetches that session's items through a lazily
 * resolved service and wraps each one for display. The first item is preselected and the user's
 * grid columns are loaded once. Any failure while loading shows a generic localized error instead
 * of propagating.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;

using ElvoTor.Actions.Interfaces;
using ElvoTor.Commands;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.CylinderFirmwareUpgrade;
using ElvoTor.Parameters.Firmwares;
using ElvoTor.Services.Interfaces;
using ElvoTor.UIModel.Columns;
using ElvoTor.UIModel.Firmware;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;

namespace ElvoTor.ViewModels.Views.Firmware
{
    public class ViewModelUpgradeFirmwareSessionDetailsCard : ViewModelBase
    {
        #region Atributos

        private ColumnsDataModel _columns;
        private ObservableCollection<ViewUpgradeFirmwareSessionItem> _items;
        private ViewUpgradeFirmwareSessionItem _selectedItem;
        private IColumnsActions _columnsActions;

        private ICylinderFirmwareUpgradeSessionItemsService _cylinderFirmwareUpgradeSessionItemsService;
        /// <summary>
        /// Set only by LoadParameters. CKey, UpgradeSession and LoadItems all read it, so they are
        /// meaningful only after that step.
        /// </summary>
        private CylinderFirmwareUpgradeSession _upgradeSession;

        #endregion

        #region Metodos
        public ViewModelUpgradeFirmwareSessionDetailsCard()
        {
        }

        /// <summary>
        /// The order matters because LoadItems queries by the session that LoadParameters stores.
        /// Swapping the two would pass a null session to the service.
        /// </summary>
        public override void DeferredConstructor()
        {
            this.LoadParameters();
            this.LoadCommands();
            this.LoadViewProperties();
            this.LoadItems();
        }

        #endregion

        #region Servicios

        /// <summary>
        /// Resolved from the service locator on first access and cached in the field for later
        /// calls.
        /// </summary>
        private IColumnsActions ColumnsActions
        {
            get
            {
                if (this._columnsActions == null)
                {
                    this._columnsActions = ServiceLocator.Current.GetService<IColumnsActions>();
                }

                return this._columnsActions;
            }
        }

        private ICylinderFirmwareUpgradeSessionItemsService CylinderFirmwareUpgradeSessionItemsService
        {
            get
            {
                if (this._cylinderFirmwareUpgradeSessionItemsService == null)
                {
                    this._cylinderFirmwareUpgradeSessionItemsService = ServiceLocator.Current.GetService<ICylinderFirmwareUpgradeSessionItemsService>();
                }

                return this._cylinderFirmwareUpgradeSessionItemsService;
            }
        }
        #endregion

        #region Propiedades
        public ObservableCollection<ViewUpgradeFirmwareSessionItem> Items
        {
            get { return this._items; }
        }

        public ColumnsDataModel Columns
        {
            get
            {
                return this._columns;
            }
            set
            {
                this._columns = value;
                Changed(() => Columns);
            }
        }
        public ViewUpgradeFirmwareSessionItem SelectedItem
        {
            get
            {
                return this._selectedItem;
            }
            set
            {
                this._selectedItem = value;
                Changed(() => SelectedItem);
            }
        }

        /// <summary>
        /// Reads through the stored session, so it is valid only after LoadParameters has run.
        /// </summary>
        public CKey CKey
        {
            get
            {
                return this._upgradeSession.CKey;
            }
        }

        public CylinderFirmwareUpgradeSession UpgradeSession
        {
            get
            {
                return this._upgradeSession;
            }
        }

        #endregion

        #region Metodos

        private void LoadItems()
        {
            try
            {
                // A new collection is built and filled before Changed is raised for Items, so the
                // view sees one replacement rather than individual additions.
                this._items = new ObservableCollection<ViewUpgradeFirmwareSessionItem>();

                foreach (var sessionItem in CylinderFirmwareUpgradeSessionItemsService.GetCylinderFirmwareUpgradeSessionItemsBySession(this._upgradeSession))
                {
                    this._items.Add(new ViewUpgradeFirmwareSessionItem(sessionItem));
                }

                // Assigns the backing field directly, so no SelectedItem notification is raised
                // here. An empty session leaves the selection null.
                if (this._items.Count > 0)
                    this._selectedItem = this._items[0];

                LoadGridProperties();

                Changed(() => Items);

            }
            catch
            {
                // Any exception from the service, the item wrapping or the column lookup ends
                // here. Items may then be empty or only partly filled, and no Items change has
                // been raised.
                MessageDialogManager.ShowError(LanguageManager["ERRORS_METHODS_ERRORALLOTHERS_TEXT"]);
            }
        }

        private void LoadGridProperties()
        {
            // Columns are fetched only while unset, keyed by section, current system ID and
            // authenticated user ID, so a later reload keeps the layout already loaded.
            if (Columns == null)
            {
                this.Columns = ColumnsActions.GetColumnsByUser(ColumnsSection.FirmwareUpgradeSessionDetailsList, ProgramContext.Current.System.CurrentSystem.ID, ProgramContext.Current.Authentication.AuthenticatedUser.ID);
            }
        }

        private void LoadViewProperties()
        {
            CloseVisible = true;
        }

        private void LoadParameters()
        {
            // The session is taken from the parameter passed to this view. It becomes the key for
            // the item lookup in LoadItems.
            var parameter = ParameterManager.GetParameter<UpgradeFirmwareSessionParameter>();
            this._upgradeSession = parameter.CylinderFirmwareUpgradeSession;
        }

        #endregion

        #region Comandos

        public ICommand CmdChangeColumns { get; set; }
        private void LoadCommands()
        {
            // The close parameters carry this view's ViewID so closing targets this card.
            CloseViewCommandParams = new Managers.Views.Commands.CommandsParameters.CloseViewCommandParams(ViewID);
            CmdChangeColumns = new ChangeColumnsCommand();
        }
        #endregion
    }
}
