/*
 * Card window whose data context is a view model created by the view model manager and handed back
 * to it, by reference, in Dispose.
 */
using System.Windows;
using System.Timers;

using ElvoTor.CustomControls.Windows;
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.Cylinders;
using Telerik.Windows.Controls;

namespace ElvoTor.Views.Cylinders
{
    public partial class ViewNewCylinderCard : MoveableWindow
    {
        public ViewNewCylinderCard()
        {
            InitializeComponent();
            // This runs after InitializeComponent, so the elements built from XAML already exist
            // when the view model becomes their binding source.
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelNewCylinderCard>();
        }

        public override void Dispose()
        {
            var viewModel = DataContext;
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref viewModel);
            viewModel = null;
            DataContext = null;
            base.Dispose();
        }
    }
}
