/*
 * Hosts a rich-text template editor in a movable window whose framed look follows the window
 * state. Once content is rendered, the window gets a 15-unit margin and a drop shadow on the inner
 * grid named GridCore. It also clears the ribbon style. A subscription to main-window state
 * messages, made at construction and removed on Dispose, drops that frame when the window is
 * maximized and restores it otherwise. Key handlers filter image pastes and the Ctrl+Alt+E
 * shortcut.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Effects;
using ElvoTor.CustomControls.Windows;
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Messages.Windows;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.HandOutInTextTemplates;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.RichTextBoxUI;
using Telerik.Windows.Documents;



namespace ElvoTor.Views.HandOutInTextTemplates
{
	public partial class ViewHandOutInTextTemplateCard : MoveableWindow
	{
		public ViewHandOutInTextTemplateCard()
		{
			this.InitializeComponent();
			this.DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelHandOutInTextTemplateCard>();

			// Runs after rendering, when the templated visual tree that contains GridCore can be
			// searched.
			this.ContentRendered += this.ViewHandOutInTextTemplateCard_ContentRendered;

			this.RadRichTextBox.PreviewKeyDown += this.RadRichTextBox_PreviewKeyDown;

			this.RegisterMessages();
		}

		/// <summary>
		/// Ctrl+V is swallowed only while the clipboard holds an image, so text pastes still work.
		/// The exact modifier check lets Ctrl+Shift+V through.
		/// </summary>
		private void RadRichTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.V)
				if (Keyboard.Modifiers == ModifierKeys.Control)
					if (System.Windows.Forms.Clipboard.GetImage() != null)
						e.Handled = true;
		}

		private void ViewHandOutInTextTemplateCard_ContentRendered(object sender, System.EventArgs e)
		{
			this.Margin = new Thickness(15);

			Grid coreGrid = null;
			// Takes the first Grid named GridCore among the window's visual descendants.
			foreach (Grid lobjGrid in FindVisualChildren<Grid>(this))
				if (lobjGrid.Name == "GridCore")
				{
					coreGrid = lobjGrid;
					break;
				}

			coreGrid.Margin = new Thickness(15);
			coreGrid.Effect = new DropShadowEffect
			{
				BlurRadius = 15,
				ShadowDepth = 0.5,
				Opacity = 0.8,
				RenderingBias = RenderingBias.Quality
			};

			// Finds the first RadRibbonComboBox in the ribbon resource and runs its command with
			// "ClearStyle". If no combo box is found, nothing happens.
			var rt = (this.TryFindResource("MyRibbonStyle") as RadRichTextBoxRibbonUI).FindChildByType<RadRibbonComboBox>();
			if (rt == null)
				return;
			rt.Command.Execute("ClearStyle");
		}

		public override void Dispose()
		{
			object viewModel = this.DataContext;
			ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref viewModel);
			// Unsubscribing stops the message manager from calling back into a disposed window.
			this.UnregisterMessages();
			viewModel = null;

			this.DataContext = null;

			base.Dispose();
		}

		private void RegisterMessages()
		{
			ServiceLocator.Current.GetService<Managers.Messages.Interfaces.IMessageManager>().Subscribe<MainWindowStateChangedMessage>(this.OnMainWindowStateChangedMessage, false);
		}

		private void UnregisterMessages()
		{
			ServiceLocator.Current.GetService<Managers.Messages.Interfaces.IMessageManager>().Unsubscribe<MainWindowStateChangedMessage>(this.OnMainWindowStateChangedMessage);
		}

		private void OnMainWindowStateChangedMessage(MainWindowStateChangedMessage message)
		{
			// State messages are broadcast for every window, so each window reacts only to its
			// own.
			if (message.Window != this)
				return;

			// A maximized window drops the margin and shadow so it fills the screen. Any other
			// state restores the same frame that ContentRendered applies.
			if (message.NewWindowState == WindowState.Maximized)
			{
				this.Margin = new Thickness(0);

				Grid coreGrid = null;
				foreach (Grid lobjGrid in FindVisualChildren<Grid>(this))
					if (lobjGrid.Name == "GridCore")
					{
						coreGrid = lobjGrid;
						break;
					}

				coreGrid.Margin = new Thickness(0);
				coreGrid.Effect = null;
			}
			else
			{
				this.Margin = new Thickness(15);

				Grid coreGrid = null;
				foreach (Grid lobjGrid in FindVisualChildren<Grid>(this))
					if (lobjGrid.Name == "GridCore")
					{
						coreGrid = lobjGrid;
						break;
					}

				coreGrid.Margin = new Thickness(15);
				coreGrid.Effect = new DropShadowEffect
				{
					BlurRadius = 15,
					ShadowDepth = 0.5,
					Opacity = 0.8,
					RenderingBias = RenderingBias.Quality
				};
			}
		}

		private void RadRichTextBox_PreviewEditorKeyDown(object sender, PreviewEditorKeyEventArgs e)
		{
			// HasFlag means Ctrl+Alt+E is suppressed even when Shift is also held.
			if (Keyboard.Modifiers.HasFlag(ModifierKeys.Alt))
				if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
					if (e.Key == Key.E)
						e.SuppressDefaultAction = true;
		}

		public void InitializeRadTextBox() { this.RadRichTextBox = new RadRichTextBox(); }
	}
}
