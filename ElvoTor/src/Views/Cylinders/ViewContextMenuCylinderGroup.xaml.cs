/*
 * Movable window that gets its view model from the view model manager when constructed and gives
 * it back to the same manager when disposed.
 */
using System.Timers;
using System.Windows;
using Telerik.Windows.Controls;
using ElvoTor.CustomControls.Windows;
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.Cylinders;

namespace ElvoTor.Views.Cylinders
{
    public partial class ViewContextMenuCylinderGroup : MoveableWindow
    {
        public ViewContextMenuCylinderGroup()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelContextMenuCylinderGroup>();
        }

        public override void Dispose()
        {
            // A property cannot be passed by ref, so the data context is copied into a local for
            // DestroyViewModel.
            var viewModel = DataContext;
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref viewModel);
            viewModel = null;
            DataContext = null;
            base.Dispose();
        }
    }
}
