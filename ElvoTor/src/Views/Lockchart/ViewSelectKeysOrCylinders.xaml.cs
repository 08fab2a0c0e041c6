/*
 * Window code-behind that creates its view model through the IViewModelManager from ServiceLocator
 * when constructed. Dispose hands the view model back to that manager, clears DataContext and then
 * runs the base disposal.
 */
using ElvoTor.CustomControls.Windows;
using ElvoTor.ViewModels.Views.Lockchart;
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Views.Lockchart
{
	/// <summary>
	/// Interaction logic for ViewSelectKeysOrCylinders.xaml
	/// </summary>
	public partial class ViewSelectKeysOrCylinders : MoveableWindow
	{
		public ViewSelectKeysOrCylinders()
		{
			InitializeComponent();

			this.DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelSelectKeysOrCylinders>();
		}

		public override void Dispose()
		{
			// The reference is copied into a local because DestroyViewModel takes it by ref.
			object viewModel = this.DataContext;
			ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref viewModel);

			this.DataContext = null;
			base.Dispose();
		}
	}
}
