/*
 * Creates a ViewModelSelectHandOutInTextTemplateList through the view-model manager and binds it
 * once the window's markup has loaded. When disposed, the window returns that view model to the
 * manager, drops the binding and finishes with the base Dispose.
 */
namespace ElvoTor.Views.HandOutInTextTemplates
{
    using ElvoTor.CustomControls.Windows;
    using ElvoTor.Managers.ViewModels.Interfaces;
    using ElvoTor.Utils.DependencyInjection;
    using ElvoTor.ViewModels.Views.HandOuts;

    public partial class ViewSelectHandOutInTextTemplateList : MoveableWindow
    {
        public ViewSelectHandOutInTextTemplateList()
        {	
			InitializeComponent();

            var viewModelManager = ServiceLocator.Current.GetService<IViewModelManager>();
            DataContext = viewModelManager.CreateViewModel<ViewModelSelectHandOutInTextTemplateList>();
        }

        public override void Dispose()
        {
            // No field keeps the manager from the constructor, so it is looked up again through
            // the service locator here.
            var viewModelManager = ServiceLocator.Current.GetService<IViewModelManager>();
            var viewModel        = this.DataContext;
            viewModelManager.DestroyViewModel(ref viewModel);
            viewModel = null;

            this.DataContext = null;

            base.Dispose();
        }
    }
}
