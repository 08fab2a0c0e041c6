using ElvoTor.CustomControls.Windows;
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.PIN;

namespace ElvoTor.Views.General
{
    public partial class ViewNewLogin : MoveableWindow
    {
        public ViewNewLogin()
        {
            InitializeComponent();
            this.DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelLogin>();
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
