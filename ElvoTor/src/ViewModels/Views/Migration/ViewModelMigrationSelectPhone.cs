using ElvoTor.Parameters.Migration;
using ElvoTor.Types.MigrateImportRestore;
using ElvoTor.Utils.Commands;
using ElvoTor.ViewModels.Bases;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.Migration
{
    /// <summary>
    /// Asks which of a migrated person's phones to keep, and whether the choice applies to every
    /// person. The choice is left in a MigrationSelectedPersonPhoneParameter; closing without
    /// accepting leaves none.
    /// </summary>
    public class ViewModelMigrationSelectPhone : ViewModelBase
    {
        public MigrationSelectPersonPhoneParameter Person { get; private set; }

        private MigratePhoneType _SelectedPhone;
        public MigratePhoneType SelectedPhone
        {
            get => _SelectedPhone;
            set
            {
                _SelectedPhone = value;
                Changed(nameof(SelectedPhone));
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
            if (ParameterManager.ExistsParameter<MigrationSelectPersonPhoneParameter>())
            {
                Person = ParameterManager.GetParameter<MigrationSelectPersonPhoneParameter>();
            }
            AcceptCommand = new RelayCommand(ExecuteAcceptCommand, null);
            CloseVisible = true;
        }

        private void ExecuteAcceptCommand(object parameter)
        {
            ParameterManager.AddParameter(new MigrationSelectedPersonPhoneParameter(SelectedPhone, ApplyForAll));
            ViewManager.CloseView(ViewID);
        }
    }
}
