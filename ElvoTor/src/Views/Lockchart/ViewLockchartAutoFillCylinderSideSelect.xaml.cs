/*
 * Backs a movable window for cylinder side selection. The constructor builds a
 * ViewModelLockchartAutoFillCylinderSideSelect through the view-model manager taken from the
 * service locator, and Dispose returns that instance to the manager.
 */
using System.Windows;
using ElvoTor.CustomControls.Windows;
using ElvoTor.ViewModels.Views.Lockchart;
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Views.Lockchart
{
    /// <summary>
    /// Interaction logic for ViewLockchartAutoFillCylinderSideSelect.xaml
    /// </summary>
    public partial class ViewLockchartAutoFillCylinderSideSelect : MoveableWindow
    {
        public ViewLockchartAutoFillCylinderSideSelect()
        {
            InitializeComponent();

            // Grab our viewmodel from our ViewModelManager
            this.DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelLockchartAutoFillCylinderSideSelect>();
        }

        #region IDisposable Pattern

        public override void Dispose()
        {
            // Cleanup our ViewModel
            var dataContext = this.DataContext;
            // The current DataContext, not a fresh lookup, is what goes to the manager, so it
            // tears down the same instance the constructor created.
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dataContext);
            dataContext = null;
            // Clearing DataContext leaves the window's bindings with no source instead of still
            // pointing at the destroyed view model.
            this.DataContext = null;

        }

        #endregion
    }
}
