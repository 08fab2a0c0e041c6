/*
 * Window that maximizes itself after its first render and then reacts to
 * MainWindowStateChangedMessage for itself. When maximized it drops its margin and the
 * PopupBackgroundGrid shadow. When it leaves that state it restores a 15-unit margin and a drop
 * shadow. On the first maximized message it captures a restore size and position at 90% of the
 * maximized size, and the first non-maximized message applies them. The message subscription
 * starts in ContentRendered and ends in Dispose.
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
	/// Interaction logic for ViewChangeDynamicKeyAccesses.xaml
	/// </summary>
	public partial class ViewChangeDynamicKeyAccesses : MoveableWindow
	{
		/// <summary>
		/// Restore geometry filled by SetWindowStartupLocationOffsetFromParent; firstOpen stays
		/// true until the first non-maximized message has applied it, so it is used once.
		/// </summary>
		double oldTop;
		double oldLeft;
		double oldHeight;
		double oldWidth;
		bool firstOpen = true;
		public ViewChangeDynamicKeyAccesses()
		{
			InitializeComponent();

			this.DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelChangeDynamicKeyAccesses>();
			this.ContentRendered += ViewChangeDynamicKeyAccesses_ContentRendered;
		}

		public override void Dispose()
		{
			object viewModel = this.DataContext;
			// The view model is released before the message subscription is removed, and
			// DataContext is cleared only after both.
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

			// Example: a maximized size of 1920 by 1080 gives a restore size of 1728 by 972,
			// minimums of 1641.6 by 923.4 and offsets of 96 and 54.
			var newHeight = this.ActualHeight * 0.9;
			var newWidth = this.ActualWidth * 0.9;

			this.MinWidth = newWidth * 0.95;
			this.MinHeight = newHeight * 0.95;

			var leftOffset = this.ActualWidth * 0.05;
			var topOffset = this.ActualHeight * 0.05;

			oldHeight = newHeight;
			oldWidth = newWidth;
			oldLeft = GetCurrentScreenLeft() + leftOffset;
			// Unlike the left edge, the top is the offset alone, without the screen's top added.
			oldTop = topOffset;

			this.WindowState = WindowState.Normal;
		}

		private double GetCurrentScreenLeft()
		{
			// The device bounds of the screen the window is on, so the restore position keeps it
			// on that monitor.
			return CurrentScreen.DeviceBounds.Left;
		}

		private void ViewChangeDynamicKeyAccesses_ContentRendered(object sender, EventArgs e)
		{
			// Because the subscription starts only after the first render, state messages sent
			// earlier are not handled by this window.
			SubscribeToMessages();
			this.WindowState = WindowState.Maximized;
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
					// A Grid named PopupBackgroundGrid must exist in the visual tree; otherwise
					// the variable stays null and the margin assignment below throws.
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

						// These lower minimums let the restored window shrink; for the 1728 by 972
						// example they are 864 by 583.2.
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
