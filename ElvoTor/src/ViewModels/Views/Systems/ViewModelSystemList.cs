/*
 * Shows the systems from ISystemsService in a searchable list and hands the user's choice on
 * through an AuthenticationSystemParameter added to ParameterManager just before the view closes.
 * LoadDataAsync fetches on a worker thread, rebuilds DataItems and gives the same collection to
 * the search context. Search results replace DataItems, and resetting the search reloads from the
 * service. Import, migrate and restore each run an action, reset the service, await a reload and
 * pick the last list item as the new system with the parameter's flag set to true. A plain
 * selection sets that flag to false, and closing passes a null system. All four command guards
 * require SystemsService.DataLoaded.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.Commands.Updates;
using ElvoTor.Context;
using ElvoTor.DataModel.Validators;
using ElvoTor.DataModel;
using ElvoTor.FileFormats.Backup.Interfaces;
using ElvoTor.FileFormats.Backup;
using ElvoTor.FileFormats.Backup.Types;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.Managers.FileDialogs.Interfaces;
using ElvoTor.Managers.Languages;
using ElvoTor.Managers.Locations.Interfaces;
using ElvoTor.Managers.Locations;
using ElvoTor.Managers.Parameters;
using ElvoTor.Managers.Views;
using ElvoTor.Messages.General;
using ElvoTor.Messages.List;
using ElvoTor.Parameters.Authentication;
using ElvoTor.Parameters.Cards;
using ElvoTor.Services.Interfaces;
using ElvoTor.ViewModels.Bases;
using ElvoTor.Types.Login;
using ElvoTor.Types.MigrateImportRestore;
using ElvoTor.Types.UI;
using ElvoTor.UIModel.Columns;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Search;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.Systems
{
    public class ViewModelSystemList : ViewModelSearchable<SystemData>
    {
        #region "Ctor"

        public ViewModelSystemList() : base(ColumnsSection.SystemList) { }

        public override void DeferredConstructor()
        {
            InitializeCommands();

            // The load task is not awaited, so DeferredConstructor returns before the list is
            // filled; failures are handled inside LoadDataAsync.
            var systemTask = LoadDataAsync();

            InitializeViewConfiguration();


        }

        public override void Dispose() { base.Dispose(); }
        #endregion

        #region "Properties"

        /// <summary>
        /// Both loading and searching replace the whole collection, so the setter raises the change
        /// for bindings.
        /// </summary>
        private ObservableCollection<SystemData> _DataItems;
        public ObservableCollection<SystemData> DataItems
        {
            get
            {
                return _DataItems;
            }
            set
            {
                _DataItems = value;
                Changed(nameof(DataItems));
            }
        }

        /// <summary>
        /// Resolved from the service locator on first access and cached for later calls.
        /// </summary>
        private ISystemsService _SystemsService;
        public ISystemsService SystemsService
        {
            get
            {
                if (_SystemsService == null)
                {
                    _SystemsService = ServiceLocator.Current.GetService<ISystemsService>();
                }
                return _SystemsService;
            }
        }

        /// <summary>
        /// Held as object, while the public setter only accepts SystemData; the getter casts it
        /// back and returns null when nothing is selected.
        /// </summary>
        private object _SelectedSystem;

        public SystemData SelectedSystem
        {
            get
            {
                if (_SelectedSystem == null)
                    return null;
                else
                    return (SystemData)_SelectedSystem;
            }
            set
            {
                _SelectedSystem = value;
                Changed(nameof(SelectedSystem));
            }
        }


        #endregion

        #region "Public methods"
        /// <summary>
        /// Does nothing once the service reports its data loaded; otherwise the load is started
        /// without waiting and the loaded message is sent immediately afterwards.
        /// </summary>
        public override void Refresh()
        {
            if (SystemsService.DataLoaded)
            {
                return;
            }

            var dataAccessTask = LoadDataAsync();

            //Informamos que la lista ya esta cargada
            MessageManager.Send(new ListDataLoadedMessage(ListEntityType.Systems, true));
        }
        #endregion

        #region "Events"
        public override void OnSearchDone(SearchDoneEventArgs<SystemData> e)
        {
            // Search output takes the place of the list, so the view shows only matching systems
            // until the search is reset.
            DataItems = e.FilteredData;

            Changed(nameof(DataItems));
        }

        public override void OnResetSearch()
        {
            // Resetting fetches the systems again from the service instead of restoring an earlier
            // collection.
            var reloadSystems = LoadDataAsync();
        }

        public override void OnBeforeSearch(BeforeSearchEventArgs<SystemData> e)
        {
            e.SourceData = null;
        }


        #endregion

        #region "Support methods"

        private async Task LoadDataAsync()
        {

            // Only the fetch runs on a worker thread; DataItems is replaced and filled on the
            // calling thread.
            {
                try 
                {
                    // Any exception here, including one from GetSystems, is caught below; if the
                    // fetch itself fails, DataItems keeps its previous collection.
                    ObservableCollection<SystemData> loadedSystems = await Task.Run(() => SystemsService.GetSystems());

                    int systemCount = loadedSystems.Count;

                    // Creating a new collection, rather than clearing the old one, lets the setter
                    // notify bindings before the items are added.
                    DataItems = new ObservableCollection<SystemData>();
                    for (int i = 0; i < systemCount; i++)
                    {
                        DataItems.Add(loadedSystems[i]);
                    }

                    // The search context gets the same instance as DataItems, so later searches
                    // filter exactly the loaded systems.
                    SearchContext.SetSourceData(DataItems);
                }
                catch
                {
                    // The error text is looked up in LanguageManager by key, so the dialog follows
                    // the current language.
                    MessageDialogManager.ShowError(LanguageManager["DialogErrorLoadingFromBD"]);
                }

                
            }
        }


        private void InitializeViewConfiguration()
        {
            CloseVisible = true;
        }

        #endregion

        #region "Commands"

        public ICommand SelectSystemCommand { get; private set; }
        public ICommand ImportSystemCommand { get; private set; }
        public ICommand RestoreSystemCommand { get; private set; }
        public ICommand MigrateSystemCommand { get; private set; }

        private void InitializeCommands()
        {

            SelectSystemCommand = new RelayCommand(OnSelectSystem, CanSelectSystem);

            ImportSystemCommand = new RelayCommand(OnImportSystem, CanImportSystem);

            RestoreSystemCommand = new RelayCommand(OnRestoreSystem, CanRestoreSystem);

            MigrateSystemCommand = new RelayCommand(OnMigrateSystem, CanMigrateSystem);

            CloseViewCommand = new RelayCommand(OnCloseView, null);
        }


        private void OnCloseView(object obj)
        {
            // Closing without a choice still leaves a parameter, with a null system and a false
            // flag, for whoever reads it next.
            ParameterManager.AddParameter(new AuthenticationSystemParameter(null, false));

            ViewManager.CloseView(ViewID);
        }

        /// <summary>
        /// Selection needs loaded service data, a non-empty list and a current selection; any
        /// missing condition disables the command.
        /// </summary>
        private bool CanSelectSystem(object obj)
        {
            
            if (!SystemsService.DataLoaded)
                return false;

            if (DataItems == null)
                return false;

            if (DataItems.Count <= 0)
                return false;

            if (SelectedSystem == null)
                return false;

            return true;
        }

        private void OnSelectSystem(object obj)
        {
            // Rechecked because Execute can be invoked without CanExecute being consulted.
            if (!CanSelectSystem(obj))
                return;
        
            ParameterManager.AddParameter(new AuthenticationSystemParameter(SelectedSystem, false));

            ViewManager.CloseView(ViewID);
        }


        private bool CanMigrateSystem(object obj)
        {

            if (!SystemsService.DataLoaded)
                return false;

            return true;
        }

        private async void OnMigrateSystem(object obj)
        {
            if (!CanMigrateSystem(obj))
                return;

            // When the migration reports false, the service and list are left untouched and the
            // view stays open.
            if (!ServiceLocator.Current.GetService<ISystemsActions>().MigrateBackupFile(MigrateBackupMode.New))
                return;

            //Actualizamos los datos del servicio
            ServiceLocator.Current.GetService<ISystemsService>().Reset();

            //Actualizamos los datos de la lista
            await LoadDataAsync();

            // Relies on the awaited reload having put the new system at the end of the list.
            SelectedSystem = DataItems[DataItems.Count - 1];

            // The true flag marks a system that was just created here, unlike the false flag a
            // plain selection passes.
            ParameterManager.AddParameter(new AuthenticationSystemParameter(SelectedSystem, true));

            ViewManager.CloseView(ViewID);
        }

        private bool CanImportSystem(object obj)
        {

            if (!SystemsService.DataLoaded)
                return false;

            return true;
        }

        private async void OnImportSystem(object obj)
        {
            if (!CanImportSystem(obj))
                return;

            // Only an import whose result has CompletedOK set goes on to refresh and close;
            // anything else returns with the view open.
            if (!ServiceLocator.Current.GetService<ISystemsActions>().ImportSystem(SGUFIImportMode.FirstImport).CompletedOK)
                return;

            //Actualizamos los datos del servicio
            ServiceLocator.Current.GetService<ISystemsService>().Reset();

            //Actualizamos los datos de la lista
            await LoadDataAsync();

            SelectedSystem = DataItems[DataItems.Count - 1];

            ParameterManager.AddParameter(new AuthenticationSystemParameter(SelectedSystem, true));

            ViewManager.CloseView(ViewID);
        }

        private bool CanRestoreSystem(object obj)
        {

            if (!SystemsService.DataLoaded)
                return false;
        
            return true;
        }

        private async void OnRestoreSystem(object obj)
        {
            if (!CanRestoreSystem(obj))
                return;

            IBackupActions backupActions = ServiceLocator.Current.GetService<IBackupActions>();

            // Starts as not completed and is replaced by whichever restore branch runs.
            MigrateImportRestoreResult result = new MigrateImportRestoreResult(MigrateImportRestoreOperation.Restore, false, false);

            string strPrivateDefaultFolder = ServiceLocator.Current.GetService<ILocationManager>().GetBackupLocation();
            string strFileName = ServiceLocator.Current.GetService<IFileDialogManager>().ShowSMBOrFMBOpenDialog(strPrivateDefaultFolder);
            // A cancelled dialog is logged with a technical code and ends the command.
            if (strFileName == null)
            {
                LogManager.LogTechnical(ErrorCodes.NoFileNameProvided);
                return;
            }

            bool isSystemBackup = false;
            bool isFullBackup = false;

            //Comprobar que el fichero es de tipo sistema
            isSystemBackup = new SMBImporter().IsSystemBackupFile(strFileName);
            if (!isSystemBackup)
            {
                //Comprobar que el fichero es de tipo Full
                isFullBackup = new FMBImporter().IsFullBackupFile(strFileName);

                if (!isFullBackup)
                {
                    // A file of neither kind gets an informational message and nothing is
                    // restored.
                    MessageDialogManager.ShowInformation(LanguageManager["MsgNotValidFileNameForBackup"]);
                    return;
                }
            }

            if (isSystemBackup)
            {
                result = backupActions.RestoreSystemBackup(strFileName, false, false, BackupImportMode.SystemList);
            }

            if (isFullBackup)
            {
                result = backupActions.RestoreFullBackup(strFileName);
            }

            if (!result.CompletedOK)
            {
                // On a failed restore, a Support login mode is set back to None; other modes are
                // left as they are.
                if (ProgramContext.Current.LoginMode == LoginMode.Support)
                {
                    ProgramContext.Current.LoginMode = LoginMode.None;
                }
                return;
            }

            if (isFullBackup)
            {
                // After a full restore the user is told it succeeded and termination is requested
                // through MessageManager.Process; the code then still continues to the reset and
                // reload below.
                MessageDialogManager.ShowInformation(LanguageManager["MsgRestoreCompletedSuccessfully"]);

                MessageManager.Process(new RequestTerminateApplicationMessage());
            }

            //Actualizamos los datos del servicio
            ServiceLocator.Current.GetService<ISystemsService>().Reset();


            //Actualizamos los datos de la lista
            await LoadDataAsync();

            // As in migrate and import, the last reloaded item is taken to be the restored system.
            SelectedSystem = DataItems[DataItems.Count - 1];

            ParameterManager.AddParameter(new AuthenticationSystemParameter(SelectedSystem, true));

            ViewManager.CloseView(ViewID);



        }


        #endregion

    }
}
