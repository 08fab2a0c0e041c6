/*
 * Window code-behind that creates its view model through the IViewModelManager from ServiceLocator
 * when it is constructed. On Dispose it hands that view model back to the same manager, clears
 * DataContext and then runs the base disposal.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using System.Windows;
using ElvoTor.CustomControls.Windows;
using ElvoTor.ViewModels.Views.Keys;

namespace ElvoTor.Views.Keys
{
	/// <summary>
	/// Interaction logic for ViewElectronicKeySyncTimeCard.xaml
	/// </summary>
	public partial class ViewElectronicKeySyncTimeCard : MoveableWindow
	{ 
		public ViewElectronicKeySyncTimeCard()
		{
			InitializeComponent();

			this.DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelElectronicKeySyncTimeCard>();
		}

		public override void Dispose()
		{
			object viewModel = this.DataContext;
			// The reference is copied into a local because DestroyViewModel takes it by ref.
			ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref viewModel);

			this.DataContext = null;
			base.Dispose();
		}
	}
}
