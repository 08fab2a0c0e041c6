/*
 * Window that binds its XAML to a ViewModelBrokenLostCylinderList created by the view-model
 * manager from the service locator, and returns that view model to the same manager when disposed.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.KeyBrokenLost;
using System.Windows.Controls;

namespace ElvoTor.Views.KeyBrokenLost
{
    /// <summary>
    /// Interaction logic for ViewBrokenLostCylinderList.xaml
    /// </summary>
    public partial class ViewBrokenLostCylinderList : CustomControls.Windows.MoveableWindow
    {
        public ViewBrokenLostCylinderList()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelBrokenLostCylinderList>();
        }

        public override void Dispose()
        {
            // DataContext is a property and cannot be passed by ref, so it is first copied into a
            // local.
            object viewModel = DataContext;
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref viewModel);
            DataContext = null;
            base.Dispose();
        }
    }
}
