/*
 * Backs the import report window, whose DataContext is a ViewModelImportReport built by the
 * view-model manager taken from the service locator. Dispose releases that view model through the
 * manager, unbinds it and then runs MoveableWindow's own disposal.
 */
using System.Windows;
using ElvoTor.CustomControls.Windows;
using ElvoTor.ViewModels.Views.MigrateImportRestore;
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Views.MigrateImportRestore
{
    /// <summary>
    /// Interaction logic for ViewImportReport.xaml
    /// </summary>
    public partial class ViewImportReport : MoveableWindow
    {
        public ViewImportReport()
        {
            InitializeComponent();

            // Grab our viewmodel from our ViewModelManager
            this.DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelImportReport>();
        }

        #region IDisposable Pattern

        public override void Dispose()
        {
            // Cleanup our ViewModel
            var dataContext = this.DataContext;
            // The manager gets the current data context by ref; the local copy is then dropped and
            // the property cleared.
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dataContext);
            dataContext = null;
            this.DataContext = null;

            // The base cleanup runs last, after the view model has been released and unbound.
            base.Dispose();
        }

        #endregion
    }
}
