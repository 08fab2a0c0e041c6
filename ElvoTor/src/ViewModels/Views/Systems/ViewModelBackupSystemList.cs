/*
 * Lets the user pick one backup system, or all of them, from a list passed in through the
 * parameter manager, and hands the choice back as a parameter before closing the view.
 * DeferredConstructor wires up the commands, loads the list on a background task and shows the
 * close button. The list comes from a BackupShowBackupSystemListParameter when one exists;
 * otherwise it is empty, which disables both selection commands. Either selection command adds a
 * BackupSelectedSystemParameter and then closes the view by its ViewID.
 */
using ElvoTor.Parameters;
using ElvoTor.Parameters.Export;
using ElvoTor.Utils.Commands;
using ElvoTor.UIModel.Systems;
using ElvoTor.ViewModels.Bases;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace ElvoTor.ViewModels.Views.Systems
{
    /// <summary>
    /// View-Model für die Backup-Systemauswahl.
    /// </summary>
    public class ViewModelBackupSystemList : ViewModelBase
    {
        private ObservableCollection<BackupSystemListItem> _DataItems;

        public ObservableCollection<BackupSystemListItem> DataItems
        {
            get
            {
                return _DataItems;
            }
            set
            {
                _DataItems = value;
                // Raising the notification lets bound controls pick up a replaced collection,
                // which happens when LoadSystems runs on the background task.
                Changed(nameof(DataItems));
            }
        }

        public BackupSystemListItem SelectedSystem
        {
            get
            {
                if (_SelectedSystem == null)
                {
                    return null;
                }
                return _SelectedSystem;
            }
            set
            {
                _SelectedSystem = value;
                Changed(nameof(SelectedSystem));
            }
        }
        private BackupSystemListItem _SelectedSystem;
        public ViewModelBackupSystemList()
        {
        }
        public override void DeferredConstructor()
        {
            InitializeCommands();
            // LoadSystems runs off the calling thread, so this method returns before DataItems is
            // set. Until then DataItems is null and both selection commands report that they
            // cannot execute.
            Task.Run(() =>
            {
                LoadSystems();
            });
            SetupNavBar();
        }
        public override void Dispose()
        {
            base.Dispose();
        }
        private void SetupNavBar()
        {
            CloseVisible = true;
        }
        public System.Windows.Input.ICommand SelectSystemCommand
        {
            get;
            private set;
        }
        public System.Windows.Input.ICommand SelectAllSystemsCommand
        {
            get;
            private set;
        }
        private void InitializeCommands()
        {
            SelectSystemCommand = new RelayCommand(ExecuteSelectSystemCommand, CanExecuteSelectSystemCommand);
            SelectAllSystemsCommand = new RelayCommand(ExecuteSelectAllSystemsCommand, CanExecuteSelectAllSystemsCommand);
            // Passing null as the predicate means the close command carries no can-execute check
            // of its own.
            CloseViewCommand = new RelayCommand(OnClose, null);
        }
        private void OnClose(object parameter)
        {
            ViewManager.CloseView(ViewID);
        }
        /// <summary>
        /// Selecting is enabled only once the list is loaded, holds at least one item and has a
        /// selected entry.
        /// </summary>
        private bool CanExecuteSelectSystemCommand(object parameter)
        {
            if (DataItems == null)
            {
                return false;
            }
            if (DataItems.Count <= 0)
            {
                return false;
            }
            if (SelectedSystem == null)
            {
                return false;
            }
            return true;
        }
        private bool CanExecuteSelectAllSystemsCommand(object parameter)
        {
            if (DataItems == null)
            {
                return false;
            }
            if (DataItems.Count <= 0)
            {
                return false;
            }
            return true;
        }
        private void ExecuteSelectSystemCommand(object parameter)
        {
            // The check is repeated here so that a direct call made while the command is disabled
            // does nothing.
            if (!CanExecuteSelectSystemCommand(parameter))
            {
                return;
            }
            // The chosen system number is left in ParameterManager for whichever code reads it
            // after this view closes.
            ParameterManager.AddParameter(new BackupSelectedSystemParameter(SelectedSystem.SystemNumber));
            ViewManager.CloseView(ViewID);
        }
        private void ExecuteSelectAllSystemsCommand(object parameter)
        {
            if (!CanExecuteSelectAllSystemsCommand(parameter))
            {
                return;
            }
            // This passes the fixed system number "0" and never reads the list items themselves.
            ParameterManager.AddParameter(new BackupSelectedSystemParameter("0"));
            ViewManager.CloseView(ViewID);
        }
        private void LoadSystems()
        {
            try
            {
                // A missing parameter gives an empty collection rather than null, which keeps both
                // commands disabled.
                if (!ParameterManager.ExistsParameter<BackupShowBackupSystemListParameter>())
                {
                    DataItems = new ObservableCollection<BackupSystemListItem>();
                    return;
                }
                BackupShowBackupSystemListParameter parameter = ParameterManager.GetParameter<BackupShowBackupSystemListParameter>();
                // The parameter's own collection becomes DataItems directly, without being copied.
                DataItems = parameter.Systems;
            }
            catch
            {
                // If any step above throws, the localized error is shown and DataItems keeps the
                // value it had before.
                MessageDialogManager.ShowError(LanguageManager["LE_BACKUP_CREATE_ERROR"]);
            }
        }
    }
}
