/*
 * Window bound to a ViewModelSelectBrokenLostOptions, which the view-model manager creates after
 * the XAML loads and which is handed back to that manager when the window is disposed.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.KeyBrokenLost;

namespace ElvoTor.Views.KeyBrokenLost
{
    /// <summary>
    /// Interaction logic for ViewSelectBrokenLostOptions.xaml
    /// </summary>
    public partial class ViewSelectBrokenLostOptions : CustomControls.Windows.MoveableWindow
    {
        public ViewSelectBrokenLostOptions()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelSelectBrokenLostOptions>();
        }

        public override void Dispose()
        {
            // The DataContext is read into a local so it can be passed by ref to DestroyViewModel,
            // and the window then drops its own reference.
            object viewModel = DataContext;
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref viewModel);
            DataContext = null;
            base.Dispose();
        }
    }
}
