/*
 * Backs a movable window whose DataContext is a ViewModelLockchartAutoFill created by the
 * view-model manager taken from the service locator. Dispose hands that view model back to the
 * same manager and clears the binding source.
 */
using System.Windows;
using ElvoTor.CustomControls.Windows;
using ElvoTor.ViewModels.Views.Lockchart;
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Views.Lockchart
{
    /// <summary>
    /// Interaction logic for ViewLockchartAutoFill.xaml
    /// </summary>
    public partial class ViewLockchartAutoFill : MoveableWindow
    {
        public ViewLockchartAutoFill()
        {
            InitializeComponent();

            // Grab our viewmodel from our ViewModelManager
            this.DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelLockchartAutoFill>();
        }

        #region IDisposable Pattern

        public override void Dispose()
        {
            // Cleanup our ViewModel
            var dataContext = this.DataContext;
            // The data context is copied to a local because DestroyViewModel takes it by ref, so
            // the property itself is cleared separately below.
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dataContext);
            dataContext = null;
            this.DataContext = null;

        }

        #endregion
    }
}
