/*
 * Window code-behind that creates its view model through the IViewModelManager resolved from
 * ServiceLocator in the constructor. On Dispose it hands that view model back to the same manager
 * and clears DataContext.
 */
using ElvoTor.ViewModels.Views.Lockchart;
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.CustomControls.Windows;
using ElvoTor.Managers.Messages.Interfaces;

namespace ElvoTor.Views.Lockchart
{
	/// <summary>
	/// Interaction logic for ViewLockchartAutoFillAccesses.xaml
	/// </summary>
	public partial class ViewLockchartAutoFillAccesses : MoveableWindow
	{
		public ViewLockchartAutoFillAccesses()
		{
			InitializeComponent();

			this.DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelLockchartAutoFillAccesses>();
		}

		public override void Dispose()
		{
			// The reference is copied into a local because DestroyViewModel takes it by ref.
			object viewModel = this.DataContext;
			ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref viewModel);

			this.DataContext = null;
		}
	}
}
