/*
 * Window bound to a ViewModelKeyLineCard, which it creates via the view-model manager on
 * construction and passes back to that manager on Dispose.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.Keys;

namespace ElvoTor.Views.Keys
{
    /// <summary>
    /// Interaction logic for ViewKeyLineCard.xaml
    /// </summary>
    public partial class ViewKeyLineCard : CustomControls.Windows.MoveableWindow
    {
        public ViewKeyLineCard()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelKeyLineCard>();
        }

        public override void Dispose()
        {
            object viewModel = DataContext;
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref viewModel);
            DataContext = null;
            // The base MoveableWindow is disposed only after the view model has been released and
            // DataContext cleared.
            base.Dispose();
        }
    }
}
