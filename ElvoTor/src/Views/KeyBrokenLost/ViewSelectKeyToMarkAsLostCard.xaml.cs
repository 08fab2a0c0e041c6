/*
 * Window whose DataContext is a ViewModelSelectKeyToMarkAsLostCard made by the view-model manager;
 * each CreateViewModel in the constructor is paired with a DestroyViewModel in Dispose.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.KeyBrokenLost;

namespace ElvoTor.Views.KeyBrokenLost
{
    /// <summary>
    /// Interaction logic for ViewSelectKeyToMarkAsLostCard.xaml
    /// </summary>
    public partial class ViewSelectKeyToMarkAsLostCard : CustomControls.Windows.MoveableWindow
    {
        public ViewSelectKeyToMarkAsLostCard()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelSelectKeyToMarkAsLostCard>();
        }

        public override void Dispose()
        {
            object viewModel = DataContext;
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref viewModel);
            // Nulling DataContext after the view model is destroyed stops the window's bindings
            // from pointing at it.
            DataContext = null;
            base.Dispose();
        }
    }
}
