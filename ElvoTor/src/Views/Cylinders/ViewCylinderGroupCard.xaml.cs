/*
 * Window for a cylinder group card: its view model comes from the view model manager, and Dispose
 * releases it through that same manager.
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
    public partial class ViewCylinderGroupCard : MoveableWindow
    {
        public ViewCylinderGroupCard()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelCylinderGroupCard>();
        }

        public override void Dispose()
        {
            var viewModel = DataContext;
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref viewModel);
            viewModel = null;
            // Clearing the data context after the view model is destroyed detaches the window's
            // bindings from it, and base disposal runs last.
            DataContext = null;
            base.Dispose();
        }
    }
}
