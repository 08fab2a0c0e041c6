/*
 * Window whose constructor gets a ViewModelEventLogs from the view model manager and uses it as
 * the data context, and whose Dispose gives that view model back to the same manager.
 */
using ElvoTor.CustomControls.Windows;
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.Events;
namespace ElvoTor.Views.Events
{
    public partial class ViewEventLogs : MoveableWindow
    {
        public ViewEventLogs()
        {
            InitializeComponent();

            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelEventLogs>();
        }
        public override void Dispose()
        {
            // A property cannot be passed by ref, so the data context is first copied into a
            // local.
            object viewModel = DataContext;
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref viewModel);
            viewModel = null;
            DataContext = null;
            base.Dispose();
        }
    }
}
