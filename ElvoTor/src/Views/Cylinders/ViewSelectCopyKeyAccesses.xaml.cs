/*
 * Window that sets a new ViewModelSelectCopyKeyAccesses from the view model manager as its
 * DataContext and, on Dispose, has the manager destroy it before clearing the DataContext and
 * disposing the base window.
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

    public partial class ViewSelectCopyKeyAccesses : MoveableWindow
    {
        public ViewSelectCopyKeyAccesses()
        {
            InitializeComponent();
            // Assigned after InitializeComponent so the XAML-built elements exist when they
            // inherit this view model as their data source.
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelSelectCopyKeyAccesses>();
        }

        public override void Dispose()
        {
            object dataContext = DataContext;

            // DataContext goes through a local because C# cannot pass a property by ref.
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dataContext);

            dataContext = null;
            this.DataContext = null;

            base.Dispose();
        }

    }
}
