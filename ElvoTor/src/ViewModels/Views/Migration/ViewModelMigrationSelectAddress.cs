using ElvoTor.Parameters.Migration;
using ElvoTor.Types.MigrateImportRestore;
using ElvoTor.Utils.Commands;
using ElvoTor.ViewModels.Bases;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.Migration
{
    /// <summary>
    /// Asks which of a migrated person's addresss to keep, and whether the choice applies to every
    /// person. The choice is left in a MigrationSelectedPersonAddressParameter; closing without
    /// accepting leaves none.
    /// </summary>
    public class ViewModelMigrationSelectAddress : ViewModelBase
    {
        public MigrationSelectPersonAddressParameter Person { get; private set; }

        private MigrateAddressType _SelectedAddress;
        public MigrateAddressType SelectedAddress
        {
            get => _SelectedAddress;
            set
            {
                _SelectedAddress = value;
                Changed(nameof(SelectedAddress));
            }
        }

        private bool _ApplyForAll;
        public bool ApplyForAll
        {
            get => _ApplyForAll;
            set
            {
                _ApplyForAll = value;
                Changed(nameof(ApplyForAll));
            }
        }

        public ICommand AcceptCommand { get; private set; }

        public override void DeferredConstructor()
        {
            if (ParameterManager.ExistsParameter<MigrationSelectPersonAddressParameter>())
            {
                Person = ParameterManager.GetParameter<MigrationSelectPersonAddressParameter>();
            }
            AcceptCommand = new RelayCommand(ExecuteAcceptCommand, null);
            CloseVisible = true;
        }

        private void ExecuteAcceptCommand(object parameter)
        {
            ParameterManager.AddParameter(new MigrationSelectedPersonAddressParameter(SelectedAddress, ApplyForAll));
            ViewManager.CloseView(ViewID);
        }
    }
}
