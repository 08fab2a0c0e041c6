/*
 * Window for person event logs. The constructor creates a ViewModelPersonEventLogs through the
 * view model manager, and Dispose releases it to that same manager.
 */
using ElvoTor.CustomControls.Windows;
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.Events;
namespace ElvoTor.Views.Events
{
    public partial class ViewPersonEventLogs : MoveableWindow
    {
        public ViewPersonEventLogs()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelPersonEventLogs>();
        }
        public override void Dispose()
        {
            object viewModel = DataContext;
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref viewModel);
            viewModel = null;
            // The context is cleared after the release, so bindings are detached from the
            // destroyed view model before the base window disposes.
            DataContext = null;
            base.Dispose();
        }
    }
}
