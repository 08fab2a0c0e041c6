/*
 * Window bound to a ViewModelSelectBrokenLostKeyCarrierType that it obtains from, and later
 * releases to, the view-model manager resolved through the service locator.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.KeyBrokenLost;

namespace ElvoTor.Views.KeyBrokenLost
{
    /// <summary>
    /// Interaction logic for ViewSelectBrokenLostKeyCarrierType.xaml
    /// </summary>
    public partial class ViewSelectBrokenLostKeyCarrierType : CustomControls.Windows.MoveableWindow
    {
        public ViewSelectBrokenLostKeyCarrierType()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelSelectBrokenLostKeyCarrierType>();
        }

        public override void Dispose()
        {
            // Dispose runs in a fixed order: release the view model, clear DataContext, and only
            // then call the base MoveableWindow Dispose.
            object viewModel = DataContext;
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref viewModel);
            DataContext = null;
            base.Dispose();
        }
    }
}
