using ElvoTor.CustomControls.Windows;
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.PIN;

namespace ElvoTor.Views.General
{
    public partial class ViewTypePIN : MoveableWindow
    {
        public ViewTypePIN()
        {
            InitializeComponent();
            this.DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelTypePIN>();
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
