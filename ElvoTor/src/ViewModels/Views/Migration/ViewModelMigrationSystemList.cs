using ElvoTor.Parameters.Migration;
using ElvoTor.UIModel.Migration;
using ElvoTor.Utils.Commands;
using ElvoTor.ViewModels.Bases;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.Migration
{
    /// <summary>
    /// Lists the systems of a migration file. The chosen one is left in a
    /// MigrationSelectedSystemParameter; closing without choosing leaves none.
    /// </summary>
    public class ViewModelMigrationSystemList : ViewModelBase
    {
        private ObservableCollection<MigrationSystemListItem> _DataItems;
        public ObservableCollection<MigrationSystemListItem> DataItems
        {
            get => _DataItems;
            set
            {
                _DataItems = value;
                Changed(nameof(DataItems));
            }
        }

        private MigrationSystemListItem _SelectedSystem;
        public MigrationSystemListItem SelectedSystem
        {
            get => _SelectedSystem;
            set
            {
                _SelectedSystem = value;
                Changed(nameof(SelectedSystem));
            }
        }

        public ICommand SelectSystemCommand { get; private set; }

        public override void DeferredConstructor()
        {
            SelectSystemCommand = new RelayCommand(ExecuteSelectSystemCommand, CanExecuteSelectSystemCommand);
            // A missing parameter, or a file that could not be read, gives an empty list.
            DataItems = ParameterManager.ExistsParameter<MigrationShowBackupSystemListParameter>()
                ? ParameterManager.GetParameter<MigrationShowBackupSystemListParameter>().Systems ?? new ObservableCollection<MigrationSystemListItem>()
                : new ObservableCollection<MigrationSystemListItem>();
            CloseVisible = true;
        }

        private bool CanExecuteSelectSystemCommand(object parameter)
        {
            return SelectedSystem != null;
        }

        private void ExecuteSelectSystemCommand(object parameter)
        {
            if (!CanExecuteSelectSystemCommand(parameter))
            {
                return;
            }
            ParameterManager.AddParameter(new MigrationSelectedSystemParameter(SelectedSystem));
            ViewManager.CloseView(ViewID);
        }
    }
}
