/*
 * Backs a movable password prompt whose DataContext is a ViewModelTypePassword from the view-model
 * manager taken from the service locator. Once the window has loaded, a handler activates it, and
 * Dispose returns the view model to the manager before base disposal.
 */
using System.Windows;
using ElvoTor.CustomControls.Windows;
using ElvoTor.ViewModels.Views.MigrateImportRestore;
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using System.Windows.Controls;

namespace ElvoTor.Views.MigrateImportRestore
{
    /// <summary>
    /// Interaction logic for ViewTypePassword.xaml
    /// </summary>
    public partial class ViewTypePassword : MoveableWindow
    {
        public ViewTypePassword()
        {
            InitializeComponent();

            // Grab our viewmodel from our ViewModelManager
            this.DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelTypePassword>();

            // Activation is deferred to Loaded rather than done here, because the window is not
            // shown yet during construction.
            this.Loaded += ViewTypePassword_Loaded;
        }

        private void ViewTypePassword_Loaded(object sender, RoutedEventArgs e)
        {
            // This brings the loaded window to the foreground so it takes keyboard focus for
            // password entry.
            this.Activate();
        }

        #region IDisposable Pattern

        public override void Dispose()
        {
            // Cleanup our ViewModel
            var dataContext = this.DataContext;
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dataContext);
            dataContext = null;
            this.DataContext = null;

            // Base disposal runs only after the view model is released and the binding cleared.
            base.Dispose();
        }

        #endregion
    }
}
