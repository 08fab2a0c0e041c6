/*
 * Window that maximizes itself after its first render, sets a 1200-unit minimum width and then
 * reacts to MainWindowStateChangedMessage for itself. When maximized it drops its margin and the
 * PopupBackgroundGrid shadow. When it leaves that state it restores a 15-unit margin and a drop
 * shadow. The first maximized message captures a restore size and position at 90% of the maximized
 * size, which the first non-maximized message applies. The subscription runs from ContentRendered
 * until Dispose.
 */
using ElvoTor.CustomControls.Windows;
using ElvoTor.Messages.Windows;
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using System.Windows.Media.Effects;
using System.Windows.Controls;
using System.Windows;
using ElvoTor.Managers.Messages.Interfaces;
using ElvoTor.ViewModels.Views.Lockchart;
using System;

namespace ElvoTor.Views.Lockchart
{
	/// <summary>
	/// Interaction logic for ViewLockchartCKeys.xaml
	/// </summary>
	public partial class ViewLockchartCKeys : MoveableWindow
	{
		/// <summary>
		/// Restore geometry captured once while firstOpen is true; it is applied, and firstOpen
		/// cleared, by the first non-maximized message.
		/// </summary>
		double oldTop;
		double oldLeft;
		double oldHeight;
		double oldWidth;
		bool firstOpen = true;
		public ViewLockchartCKeys()
		{
			InitializeComponent();

			this.DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelLockchartCKeys>();
			this.ContentRendered += ViewLockchartCKeys_ContentRendered;
		}

		public override void Dispose()
		{
			object viewModel = this.DataContext;
			ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref viewModel);
			UnsubscribeToMessages();
			this.DataContext = null;
			base.Dispose();
		}

		private void SetWindowStartupLocationOffsetFromParent()
		{
			this.Top = 0;
			this.Left = 0;

			this.WindowStartupLocation = WindowStartupLocation.Manual;

			// Example: a maximized size of 2560 by 1440 gives a restore size of 2304 by 1296,
			// minimums of 2188.8 by 1231.2 and offsets of 128 and 72.
			var newHeight = this.ActualHeight * 0.9;
			var newWidth = this.ActualWidth * 0.9;

			this.MinWidth = newWidth * 0.95;
			this.MinHeight = newHeight * 0.95;

			var leftOffset = this.ActualWidth * 0.05;
			var topOffset = this.ActualHeight * 0.05;

			// The top stays the bare offset, while the left edge adds the current screen's left
			// bound.
			oldHeight = newHeight;
			oldWidth = newWidth;
			oldLeft = GetCurrentScreenLeft() + leftOffset;
			oldTop = topOffset;

			this.WindowState = WindowState.Normal;
		}

		private double GetCurrentScreenLeft()
		{
			return CurrentScreen.DeviceBounds.Left;
		}

		private void ViewLockchartCKeys_ContentRendered(object sender, EventArgs e)
		{
			SubscribeToMessages();
			this.WindowState = WindowState.Maximized;
			// This minimum does not persist: the first maximized message replaces it with 95% of
			// the restore width, and the first non-maximized message lowers it to half the restore
			// width.
			this.MinWidth = 1200;
		}

		private void SubscribeToMessages()
		{
			ServiceLocator.Current.GetService<IMessageManager>().Subscribe<MainWindowStateChangedMessage>(OnMainWindowStateChangedMessageReceived);
		}

		private void UnsubscribeToMessages()
		{
			ServiceLocator.Current.GetService<IMessageManager>().Unsubscribe<MainWindowStateChangedMessage>(OnMainWindowStateChangedMessageReceived);
		}
		private void OnMainWindowStateChangedMessageReceived(MainWindowStateChangedMessage message)
		{
			// Messages about other windows are ignored.
			if (message.Window == this)
			{
				if (message.NewWindowState == WindowState.Maximized)
				{
					this.Margin = new Thickness(0);
					// A Grid named PopupBackgroundGrid must be in the visual tree; if none
					// matches, the variable stays null and the margin assignment below throws.
					Grid _customersContentGrid = null;
					foreach (Grid grid in FindVisualChildren<Grid>(this))
					{
						if (grid.Name == "PopupBackgroundGrid")
						{
							_customersContentGrid = grid;
							break;
						}
					}

					_customersContentGrid.Margin = new Thickness(0);
					_customersContentGrid.Effect = null;

					if (firstOpen)
					{
						SetWindowStartupLocationOffsetFromParent();
					}
				}
				else
				{
					if (firstOpen)
					{
						firstOpen = false;

						// For the 2304 by 1296 example these minimums become 1152 by 777.6, below
						// the 1200 set after the first render.
						this.MinWidth = oldWidth * 0.5;
						this.MinHeight = oldHeight * 0.6;

						this.Height = oldHeight;
						this.Width = oldWidth;
						this.Left = oldLeft;
						this.Top = oldTop;
					}

					// Margin and shadow are reapplied on every non-maximized message, not only the
					// first.
					this.Margin = new Thickness(15);
					Grid _customersContentGrid = null;
					foreach (Grid grid in FindVisualChildren<Grid>(this))
					{
						if (grid.Name == "PopupBackgroundGrid")
						{
							_customersContentGrid = grid;
							break;
						}
					}

					_customersContentGrid.Margin = new Thickness(15);
					_customersContentGrid.Effect = new DropShadowEffect { BlurRadius = 15, ShadowDepth = 0.5, Opacity = 0.8, RenderingBias = RenderingBias.Quality };
				}
			}
		}
	}
}
