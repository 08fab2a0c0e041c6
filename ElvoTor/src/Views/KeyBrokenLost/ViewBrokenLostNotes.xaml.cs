/*
 * Window backed by a ViewModelBrokenLostNotes: the constructor loads the XAML first so the
 * controls exist, then gets the view model from the view-model manager, and Dispose gives it back.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.KeyBrokenLost;
using System.Windows.Controls;

namespace ElvoTor.Views.KeyBrokenLost
{
    /// <summary>
    /// Interaction logic for ViewBrokenLostNotes.xaml
    /// </summary>
    public partial class ViewBrokenLostNotes : CustomControls.Windows.MoveableWindow
    {
        public ViewBrokenLostNotes()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelBrokenLostNotes>();
        }

        public override void Dispose()
        {
            object viewModel = DataContext;
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref viewModel);
            // Clearing DataContext before the base dispose detaches the bindings from the view
            // model that was just handed to DestroyViewModel.
            DataContext = null;
            base.Dispose();
        }
    }
}
