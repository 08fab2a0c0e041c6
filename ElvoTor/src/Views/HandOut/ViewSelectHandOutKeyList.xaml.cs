/*
 * A window that binds to a ViewModelSelectHandOutKeyList made by the view-model manager once the
 * markup has loaded. On Dispose the bound object goes back to that manager for destruction before
 * the binding is cleared and base disposal runs.
 */
namespace ElvoTor.Views.HandOut
{
    using ElvoTor.CustomControls.Windows;
    using ElvoTor.Managers.ViewModels.Interfaces;
    using ElvoTor.Utils.DependencyInjection;
    using ElvoTor.ViewModels.Views.HandOuts;

    public partial class ViewSelectHandOutKeyList : MoveableWindow
    {
        public ViewSelectHandOutKeyList()
        {	
			InitializeComponent();

            var viewModelManager = ServiceLocator.Current.GetService<IViewModelManager>();
            DataContext = viewModelManager.CreateViewModel<ViewModelSelectHandOutKeyList>();
        }

        public override void Dispose()
        {
            var viewModelManager = ServiceLocator.Current.GetService<IViewModelManager>();
            var viewModel        = this.DataContext;
            viewModelManager.DestroyViewModel(ref viewModel);
            viewModel = null;

            // Until this line, DataContext still points at the view model the manager has just
            // destroyed, because only the local copy was passed by ref.
            this.DataContext = null;

            base.Dispose();
        }
    }
}
