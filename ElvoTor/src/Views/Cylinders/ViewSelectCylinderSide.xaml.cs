/*
 * Window whose constructor takes a ViewModelSelectCylinderSide from the view model manager as
 * DataContext, and whose Dispose returns that view model to the manager, clears the DataContext
 * and disposes the base window.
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
    public partial class ViewSelectCylinderSide : MoveableWindow
    {
        public ViewSelectCylinderSide()
        {
            InitializeComponent();

            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelSelectCylinderSide>();
        }

        public override void Dispose()
        {
            object dataContext = DataContext;

            // The DataContext is copied into a local first because a property cannot be passed by
            // ref to the manager.
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dataContext);

            dataContext = null;
            this.DataContext = null;

            // Called after the view model is destroyed and detached, so base cleanup runs on a
            // window with no DataContext.
            base.Dispose();
        }
    }
}
