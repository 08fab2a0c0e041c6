/*
 * Window bound to a ViewModelKeyGroupCard: the constructor loads the XAML and requests the view
 * model from the view-model manager found via the service locator, and Dispose releases it through
 * that same manager.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.Keys;
using System.Windows;
using System.Windows.Controls;

namespace ElvoTor.Views.Keys
{
    /// <summary>
    /// Interaction logic for ViewKeyGroupCard.xaml
    /// </summary>
    public partial class ViewKeyGroupCard : CustomControls.Windows.MoveableWindow
    {
        public ViewKeyGroupCard()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelKeyGroupCard>();
        }

        public override void Dispose()
        {
            object viewModel = DataContext;
            // DestroyViewModel takes a ref, so the view model goes through the local viewModel
            // rather than the DataContext property.
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref viewModel);
            DataContext = null;
            base.Dispose();
        }
    }
}
