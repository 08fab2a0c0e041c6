/*
 * Window backed by a ViewModelContextMenuCylinder that the view model manager creates at
 * construction; on Dispose the manager destroys it and the window drops its DataContext.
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
    public partial class ViewContextMenuCylinder : MoveableWindow
    {
        public ViewContextMenuCylinder()
        {
            InitializeComponent();

            // Set after InitializeComponent, so the elements built from XAML already exist when
            // they inherit this view model as their data source.
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelContextMenuCylinder>();
        }

        public override void Dispose()
        {
            object dataContext = DataContext;

            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dataContext);

            dataContext = null;
            this.DataContext = null;

            // base.Dispose runs last, once the view model has been destroyed and detached from the
            // window.
            base.Dispose();
        }
    }
}
