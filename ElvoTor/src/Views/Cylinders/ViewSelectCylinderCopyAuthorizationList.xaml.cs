/*
 * Window backed by a ViewModelSelectCylinderCopyAuthorizationList that the view model manager
 * creates at construction; Dispose asks the same manager to destroy it, clears the DataContext and
 * then runs the base Dispose.
 */
using ElvoTor.CustomControls.Windows;
using ElvoTor.Utils;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.ViewModels.Views.Cylinders;
using Telerik.Windows.Controls;

namespace ElvoTor.Views.Cylinders
{
    public partial class ViewSelectCylinderCopyAuthorizationList : MoveableWindow
    {
        public ViewSelectCylinderCopyAuthorizationList()
        {
            InitializeComponent();

            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelSelectCylinderCopyAuthorizationList>();
        }

        public override void Dispose()
        {
            object dataContext = DataContext;

            // The local copy is what gets passed by ref, since the DataContext property itself
            // cannot be.
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dataContext);

            dataContext = null;
            // Detaches the destroyed view model so the window's bindings no longer reference it.
            this.DataContext = null;

            base.Dispose();
        }

    }
}
