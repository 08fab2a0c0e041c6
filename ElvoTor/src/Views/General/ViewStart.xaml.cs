/*
 * Window whose data context is a start view model made by the view model manager; disposing hands
 * that view model back to the manager to destroy, then clears the data context before base
 * disposal.
 */
using ElvoTor.CustomControls.Windows;
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.General;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Threading;
using System.Management;
using Microsoft.Win32;
using System.IO.Ports;
using System.Timers;
using Application = System.Windows.Application;

namespace ElvoTor.Views.General
{
    /// <summary>
    /// Interaction logic for ViewStart.xaml
    /// </summary>
    public partial class ViewStart : MoveableWindow
    {
        public ViewStart()
        {
            this.InitializeComponent();

			this.DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelStart>();
		}

		public override void Dispose()
		{
			var viewModel = this.DataContext;
			// Passed by ref, so the manager may reassign the local; it is nulled afterwards either
			// way.
			ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref viewModel);

			viewModel = null;
			this.DataContext = null;

			base.Dispose();
		}
	}
}
