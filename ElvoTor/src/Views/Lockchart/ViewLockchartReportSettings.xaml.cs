/*
 * Window code-behind that creates its view model through the IViewModelManager resolved from
 * ServiceLocator in the constructor. Dispose returns that view model to the same manager and
 * clears DataContext afterwards.
 */
using ElvoTor.CustomControls.Windows;
using ElvoTor.ViewModels.Views.Lockchart;
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Managers.Messages.Interfaces;

namespace ElvoTor.Views.Lockchart
{
	/// <summary>
	/// Interaction logic for ViewLockchartReportSettings.xaml
	/// </summary>
	public partial class ViewLockchartReportSettings : MoveableWindow
	{
		public ViewLockchartReportSettings()
		{
			InitializeComponent();

			this.DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelLockchartReportSettings>();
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
