using WPFInstaller.CustomControls.Windows;
using WPFInstaller.Managers.ViewModels.Interfaces;
using WPFInstaller.Utils.DependencyInjection;
using WPFInstaller.ViewModels.Views.General;

namespace WPFInstaller.Views.General
{
    public partial class ViewSelectInstallLocation : MoveableWindow
    {
        public ViewSelectInstallLocation()
        {
            InitializeComponent();
            this.DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelSelectInstallLocation>();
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
