/*
 * Window for ViewModelReturnToSystemOptions, which is created through the view-model manager on
 * construction and destroyed through it on Dispose, so both its creation and release go through
 * that manager.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.KeyBrokenLost;

namespace ElvoTor.Views.KeyBrokenLost
{
    /// <summary>
    /// Interaction logic for ViewReturnToSystemOptions.xaml
    /// </summary>
    public partial class ViewReturnToSystemOptions : CustomControls.Windows.MoveableWindow
    {
        public ViewReturnToSystemOptions()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelReturnToSystemOptions>();
        }

        public override void Dispose()
        {
            // The local copy exists to satisfy the ref parameter of DestroyViewModel, which a
            // property such as DataContext cannot be passed to.
            object viewModel = DataContext;
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref viewModel);
            DataContext = null;
            base.Dispose();
        }
    }
}
