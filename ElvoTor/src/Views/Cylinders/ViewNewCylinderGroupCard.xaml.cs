/*
 * Card window paired with a view model from the view model manager. Dispose destroys that view
 * model, clears the data context and then calls the base Dispose, in that order.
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
    public partial class ViewNewCylinderGroupCard : MoveableWindow
    {
        public ViewNewCylinderGroupCard()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelNewCylinderGroupCard>();
        }

        public override void Dispose()
        {
            var viewModel = DataContext;
            // The view model goes through a local copy because the DataContext property itself
            // cannot be a ref argument.
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref viewModel);
            viewModel = null;
            DataContext = null;
            base.Dispose();
        }        
    }
}
