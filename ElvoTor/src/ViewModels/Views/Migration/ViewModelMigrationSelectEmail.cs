using ElvoTor.Parameters.Migration;
using ElvoTor.Types.MigrateImportRestore;
using ElvoTor.Utils.Commands;
using ElvoTor.ViewModels.Bases;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.Migration
{
    /// <summary>
    /// Asks which of a migrated person's emails to keep, and whether the choice applies to every
    /// person. The choice is left in a MigrationSelectedPersonEmailParameter; closing without
    /// accepting leaves none.
    /// </summary>
    public class ViewModelMigrationSelectEmail : ViewModelBase
    {
        public MigrationSelectPersonEmailParameter Person { get; private set; }

        private MigrateEmailType _SelectedEmail;
        public MigrateEmailType SelectedEmail
        {
            get => _SelectedEmail;
            set
            {
                _SelectedEmail = value;
                Changed(nameof(SelectedEmail));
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
            if (ParameterManager.ExistsParameter<MigrationSelectPersonEmailParameter>())
            {
                Person = ParameterManager.GetParameter<MigrationSelectPersonEmailParameter>();
            }
            AcceptCommand = new RelayCommand(ExecuteAcceptCommand, null);
            CloseVisible = true;
        }

        private void ExecuteAcceptCommand(object parameter)
        {
            ParameterManager.AddParameter(new MigrationSelectedPersonEmailParameter(SelectedEmail, ApplyForAll));
            ViewManager.CloseView(ViewID);
        }
    }
}
