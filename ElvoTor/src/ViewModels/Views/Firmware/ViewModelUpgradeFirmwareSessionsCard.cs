/*
 * Backs a card listing the cylinder firmware upgrade sessions of the current system and opening
 * the selected one. DeferredConstructor wires the close, change-columns and show-details commands
 * and shows the close button. It then loads the sessions from a lazily resolved service,
 * preselects the first one and loads the user's grid columns. The show-details command is enabled
 * only while a session is selected, and it hands that session to the session-items actions.
 * Loading errors are caught and reported with a generic localized message.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;

using ElvoTor.Actions.Interfaces;
using ElvoTor.Commands;
using ElvoTor.Context;
using ElvoTor.Services.Interfaces;
using ElvoTor.UIModel.Columns;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.DataModel.CylinderFirmwareUpgrade;
using ElvoTor.ViewModels.Bases;

namespace ElvoTor.ViewModels.Views.Firmware
{
    public class ViewModelUpgradeFirmwareSessionsCard : ViewModelBase
    {
        #region Atributos

        private ColumnsDataModel _columns;
        /// <summary>
        /// Holds the collection instance returned by the sessions service; LoadItems assigns it as
        /// is, without building a new one.
        /// </summary>
        private ObservableCollection<CylinderFirmwareUpgradeSession> _items;
        private CylinderFirmwareUpgradeSession _selectedItem;
        private IColumnsActions _columnsActions;

        private ICylinderFirmwareUpgradeSessionsService _cylinderFirmwareUpgradeSessionsService;
        private ICylinderFirmwareUpgradeSessionItemsActions _cylinderFirmwareUpgradeSessionItemsActions;

        #endregion

        #region Metodos
        public ViewModelUpgradeFirmwareSessionsCard()
        {
        }

        /// <summary>
        /// LoadCommands runs before LoadItems, so the show-details command exists even when loading
        /// fails.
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

        private ICylinderFirmwareUpgradeSessionsService CylinderFirmwareUpgradeSessionsService
        {
            get
            {
                if (this._cylinderFirmwareUpgradeSessionsService == null)
                {
                    this._cylinderFirmwareUpgradeSessionsService = ServiceLocator.Current.GetService<ICylinderFirmwareUpgradeSessionsService>();
                }

                return this._cylinderFirmwareUpgradeSessionsService;
            }
        }

        /// <summary>
        /// Resolved from the service locator on first use and cached, like the other service
        /// properties.
        /// </summary>
        private ICylinderFirmwareUpgradeSessionItemsActions CylinderFirmwareUpgradeSessionItemsActions
        {
            get
            {
                if (this._cylinderFirmwareUpgradeSessionItemsActions == null)
                {
                    this._cylinderFirmwareUpgradeSessionItemsActions = ServiceLocator.Current.GetService<ICylinderFirmwareUpgradeSessionItemsActions>();
                }

                return this._cylinderFirmwareUpgradeSessionItemsActions;
            }
        }

        #endregion

        #region Propiedades
        public ObservableCollection<CylinderFirmwareUpgradeSession> Items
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
        public CylinderFirmwareUpgradeSession SelectedItem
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

        #endregion

        #region Metodos

        private void LoadItems()
        {
            try
            {
                // Sessions are filtered only by the current system's ID; no view parameter affects
                // the query.
                this._items = CylinderFirmwareUpgradeSessionsService.GetCylinderFirmwareUpgradeSessionsBySystem(ProgramContext.Current.System.CurrentSystem.ID);

                // Assigns the field directly, so no SelectedItem notification is raised. With an
                // empty result, SelectedItem stays null and show-details stays disabled.
                if (this._items.Count > 0)
                    this._selectedItem = this._items[0];

                LoadGridProperties();

                Changed(() => Items);

            }
            catch
            {
                // Errors from the service or the column lookup are swallowed after the message is
                // shown. Items may then stay null.
                MessageDialogManager.ShowError(LanguageManager["ERRORS_METHODS_ERRORALLOTHERS_TEXT"]);
            }
        }

        private void LoadGridProperties()
        {
            // Only fetched while unset, using the sessions-list section together with the current
            // system ID and user ID.
            if (Columns == null)
            {
                this.Columns = ColumnsActions.GetColumnsByUser(ColumnsSection.FirmwareUpgradeSessionsList, ProgramContext.Current.System.CurrentSystem.ID, ProgramContext.Current.Authentication.AuthenticatedUser.ID);
            }
        }

        private void LoadViewProperties()
        {
            CloseVisible = true;
        }

        /// <summary>
        /// Left empty: this card reads no parameters, unlike the details card, which takes its
        /// session from one.
        /// </summary>
        private void LoadParameters()
        {

        }

        #endregion

        #region Comandos
        public ICommand CmdChangeColumns { get; set; }
        public ICommand ShowSessionDetailsCommand { get; set; }
        private void LoadCommands()
        {
            CloseViewCommandParams = new Managers.Views.Commands.CommandsParameters.CloseViewCommandParams(ViewID);
            CmdChangeColumns = new ChangeColumnsCommand();
            // The RelayCommand pairs the action with ValidateShowSessionDetailsCommand, which
            // decides whether the command can run.
            ShowSessionDetailsCommand = new RelayCommand(ShowSessionDetails, ValidateShowSessionDetailsCommand);
        }

        /// <summary>
        /// The command parameter is ignored; only the current selection decides. For example, after
        /// selecting a row SelectedItem is non-null and this returns true.
        /// </summary>
        private bool ValidateShowSessionDetailsCommand(object parameter)
        {
            if (this.SelectedItem == null)
            {
                return false;
            }

            return true;
        }

        private void ShowSessionDetails(object parameter)
        {
            // Passes the selected session itself, not the command parameter, to the actions that
            // show its items.
            CylinderFirmwareUpgradeSessionItemsActions.ShowCylinderFirmwareUpgradeSessionItems(this.SelectedItem);
        }
        #endregion
    }
}
