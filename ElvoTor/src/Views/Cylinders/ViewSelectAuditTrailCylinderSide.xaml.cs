/*
 * Window using a ViewModelSelectAuditTrailCylinderSide as its DataContext, created by the view
 * model manager in the constructor and handed back to it on Dispose, after which the DataContext
 * is set to null.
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
    public partial class ViewSelectAuditTrailCylinderSide : MoveableWindow
    {
        public ViewSelectAuditTrailCylinderSide()
        {
            InitializeComponent();

            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelSelectAuditTrailCylinderSide>();
        }

        public override void Dispose()
        {
            object dataContext = DataContext;

            // Passing the local by ref lets the manager work on the same reference; DataContext is
            // copied first because properties cannot be passed by ref.
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dataContext);

            dataContext = null;
            // Clearing the DataContext stops bindings from reading the destroyed view model.
            this.DataContext = null;

            base.Dispose();
        }

    }
}
