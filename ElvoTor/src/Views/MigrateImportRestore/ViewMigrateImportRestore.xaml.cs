using ElvoTor.CustomControls.Windows;
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.MigrateImportRestore;

namespace ElvoTor.Views.MigrateImportRestore
{
    public partial class ViewMigrateImportRestore : MoveableWindow
    {
        public ViewMigrateImportRestore()
        {
            InitializeComponent();
            this.DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelMigrateImportRestore>();
        }

        public override void Dispose()
        {
            object viewModel = this.DataContext;
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref viewModel);
            this.DataContext = null;

            base.Dispose();
        }
    }
}
