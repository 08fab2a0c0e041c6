using ElvoTor.CustomControls.Windows;
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.Persons;

namespace ElvoTor.Views.Persons
{
    public partial class ViewContextMenuEmployee : MoveableWindow
    {
        public ViewContextMenuEmployee()
        {
            InitializeComponent();
            this.DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelContextMenuEmployee>();
        }

        public override void Dispose()
        {
            object viewModel = this.DataContext;
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref viewModel);
            this.DataContext = null;

            base.Dispose();
        }
    }
}
