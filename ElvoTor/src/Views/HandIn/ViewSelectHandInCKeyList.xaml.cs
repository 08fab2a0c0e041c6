/*
 * Code-behind for a movable window that gets its view model from the shared view-model manager
 * when built and returns that view model to the manager on Dispose.
 */
using ElvoTor.CustomControls.Windows;
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.HandIn;

namespace ElvoTor.Views.HandIn
{
    public partial class ViewSelectHandInCKeyList : MoveableWindow
	{
		public ViewSelectHandInCKeyList() 
		{
			InitializeComponent();
			this.DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelSelectHandInCKeyList>();
		}

		public override void Dispose()
		{
			object viewModel = this.DataContext;
			// The local copy is passed by reference, so the manager can reassign it while
			// destroying the view model.
			ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref viewModel);
			viewModel = null;
			// Clears the binding source so the window stops holding the destroyed view model.
			this.DataContext = null;

			base.Dispose();
		}
	}
}
