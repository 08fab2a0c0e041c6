/*
 * Window whose DataContext is a ViewModelCylinderCard created by the view model manager; Dispose
 * gives the view model back to that manager, clears the DataContext and then calls the base
 * Dispose.
 */
using ElvoTor.CustomControls.Windows;
using ElvoTor.Utils;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.ViewModels.Views.Cylinders;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace ElvoTor.Views.Cylinders
{
    public partial class ViewCylinderCard : MoveableWindow
    {
        public ViewCylinderCard()
        {
            InitializeComponent();

            // The created view model becomes the inherited binding source for the elements
            // declared in the window's XAML.
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelCylinderCard>();
        }

        public override void Dispose()
        {
            object dataContext = DataContext;

            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dataContext);

            dataContext = null;
            // Cleared after destruction so no binding keeps using a view model the manager has
            // already destroyed.
            this.DataContext = null;

            base.Dispose();
        }
    }
}
