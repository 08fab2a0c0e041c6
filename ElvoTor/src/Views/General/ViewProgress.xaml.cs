using ElvoTor.CustomControls.Windows;
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.General;

namespace ElvoTor.Views.General
{
    public partial class ViewProgress : MoveableWindow
    {
        public ViewProgress()
        {
            InitializeComponent();
            this.DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelProgress>();
            // The task of the progress view starts once the view is loaded.
            this.Loaded += (sender, e) => ((ViewModelProgress)this.DataContext).LoadedCommand.Execute(null);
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
