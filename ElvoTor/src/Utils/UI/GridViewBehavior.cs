/*
 * Attaches to a CustomRadGridView to add selection syncing, cell copy-paste and mouse-click
 * dispatch. OnAttached creates the command objects, hooks grid events and subscribes to
 * ColumnsChangedMessage, in that order. The grid's selected-items collection is mirrored into the
 * bindable SelectedItems property. When the grid allows copy-paste and the program is not
 * read-only, mouse moves, wheel turns and scrolls refresh the copy-paste region after a delay.
 * Ctrl+C and Ctrl+V read and write the bound properties of cells in the grid's
 * CopyPasteInformation through reflection, and each changed entity is passed to
 * UpdateEntityCommand.
 */
using System;
using System.Collections.Specialized;
using System.Reflection;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;
using ElvoTor.Utils.UI;
using ElvoTor.Commands;
using ElvoTor.Commands.Updates;
using ElvoTor.Context;
using ElvoTor.CustomControls;
using ElvoTor.Managers.Languages;
using ElvoTor.ViewModels;
using Telerik.Windows.Controls.GridView;
using ElvoTor.Utils.ExtendedClasses;
using ElvoTor.Exceptions;
using Telerik.Windows.Controls;
using ElvoTor.Managers.Messages;
using ElvoTor.Messages.Columns;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Managers.Messages.Interfaces;

namespace ElvoTor.Utils.UI
{
	public partial class GridViewBehavior : Behavior<CustomRadGridView>
	{
		/// <summary>
		/// Set while the handler assigns SelectedItems, so a nested call made during that
		/// assignment returns without assigning again.
		/// </summary>
		private bool _selectedItemsChanging;

		private GridViewCellInfo m_prevGridViewCell;

		/// <summary>
		/// Filled on first use by the LanguageManager property.
		/// </summary>
		private ILanguageManager m_languageManager;

		/// <summary>
		/// Bindable copy of the grid's selection; the grid's collection is written here by
		/// OnGridSelectedItemsCollectionChanged.
		/// </summary>
		public static readonly DependencyProperty SelectedItemsProperty = DependencyProperty.Register("SelectedItems", typeof(ObservableCollection<object>), typeof(GridViewBehavior), new PropertyMetadata(OnSelectedItemsPropertyChanged));

		public ObservableCollection<object> SelectedItems
		{
			get { return (ObservableCollection<object>)GetValue(SelectedItemsProperty); }
			set { SetValue(SelectedItemsProperty, value); }
		}
		private ShowCardCommand ShowCardCommand { get; set; }
		private ShowContextCardCommand ShowContextCardCommand { get; set; }
        private UpdateEntityCommand UpdateEntityCommand { get; set; }
        private SelectHandoutItemCommand SelectHandoutItemCommand { get; set; }
		private SelectHandInItemCommand SelectHandInItemCommand { get; set; }
		private SelectSystemCommand SelectSystemCommand { get; set; }
		private SelectBrokenLostItemCommand SelectBrokenLostItemCommand { get; set; }
		private SelectScheduleTemplateItemCommand SelectScheduleTemplateItemCommand { get; set; }
		private SelectCylinderCommand SelectCylinderCommand { get; set; }
		private SelectKeyToMarkAsLostCommand SelectKeyToMarkAsLostCommand { get; set; }

		private CustomRadGridView GridView
		{
			get
			{
				return AssociatedObject;
			}
		}

		private ILanguageManager LanguageManager
		{
			get
			{
				// Resolved from the ServiceLocator on first access and cached, so later reads
				// return the same instance.
				if (m_languageManager == null) m_languageManager = ServiceLocator.Current.GetService<ILanguageManager>();
				return m_languageManager;
			}
		}

		private static void OnSelectedItemsPropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs args)
		{
		}

		protected override void OnAttached()
		{
			base.OnAttached();

			// Commands are created before the handlers are hooked up, so the handlers always find
			// them set.
			CreateCommands();
			AttachToControl();
			RegisterMessageHandlers();
		}

		protected override void OnDetaching()
		{
			base.OnDetaching();
			// Only the key-down and mouse-down handlers are removed here; the mouse-move, wheel,
			// scroll, selection and message subscriptions made in OnAttached stay in place.
			GridView.PreviewKeyDown -= OnGridPreviewKeyDown;
			GridView.PreviewMouseDown -= OnGridPreviewMouseDown;
		}

		/// <summary>
		/// Each attach builds a fresh instance of every command.
		/// </summary>
		private void CreateCommands()
		{
			this.ShowCardCommand = new ShowCardCommand();
			this.ShowContextCardCommand = new ShowContextCardCommand();
            this.UpdateEntityCommand = new UpdateEntityCommand();
			this.SelectHandoutItemCommand = new SelectHandoutItemCommand();
			this.SelectHandInItemCommand = new SelectHandInItemCommand();
			this.SelectSystemCommand = new SelectSystemCommand();
			this.SelectBrokenLostItemCommand = new SelectBrokenLostItemCommand();
			this.SelectScheduleTemplateItemCommand = new SelectScheduleTemplateItemCommand();
			this.SelectCylinderCommand = new SelectCylinderCommand();
			this.SelectKeyToMarkAsLostCommand = new SelectKeyToMarkAsLostCommand();
		}

		private void AttachToControl()
		{
			// Each handler is removed before it is added, so calling this again does not subscribe
			// it twice.
			GridView.PreviewKeyDown -= OnGridPreviewKeyDown;
			GridView.PreviewMouseDown -= OnGridPreviewMouseDown;

			// Mouse-move, wheel and scroll tracking is only wired when copy-paste is allowed and
			// the program is not read-only; the same test guards the add below.
			if (GridView.CopyPasteAllowed)
			{
				if (!ProgramContext.Current.IsReadOnlyMode)
				{

					GridView.PreviewMouseMove -= OnGridViewPreviewMouseMove;
					GridView.PreviewMouseWheel -= OnGridViewPreviewMouseWheel;
					GridView.RemoveHandler(ScrollViewer.ScrollChangedEvent, new ScrollChangedEventHandler(OnGridViewScrollChanged));
				}
			}

			GridView.SelectedItems.CollectionChanged -= OnGridSelectedItemsCollectionChanged;

			GridView.PreviewKeyDown += OnGridPreviewKeyDown;
			GridView.PreviewMouseDown += OnGridPreviewMouseDown;

			if (GridView.CopyPasteAllowed)
			{
				if (!ProgramContext.Current.IsReadOnlyMode)
				{

					GridView.PreviewMouseMove += OnGridViewPreviewMouseMove;
					GridView.PreviewMouseWheel += OnGridViewPreviewMouseWheel;
					GridView.AddHandler(ScrollViewer.ScrollChangedEvent, new ScrollChangedEventHandler(OnGridViewScrollChanged));
				}
			}

			GridView.SelectedItems.CollectionChanged += OnGridSelectedItemsCollectionChanged;
		}

		private void RegisterMessageHandlers()
		{
			// Unsubscribing first keeps one ColumnsChangedMessage subscription per behavior across
			// repeated attaches.
			ServiceLocator.Current.GetService<IMessageManager>().Unsubscribe<ColumnsChangedMessage>(this.OnColumnsChanged);
			ServiceLocator.Current.GetService<IMessageManager>().Subscribe<ColumnsChangedMessage>(this.OnColumnsChanged, false);
		}

		/// <summary>
		/// Publishes the grid's own collection into SelectedItems; nothing happens while
		/// SelectedItems is null, so a binding must supply a non-null collection first. The cast
		/// throws InvalidCastException if the sender is any other collection type.
		/// </summary>
		private void OnGridSelectedItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (SelectedItems == null)
				return;

			if (_selectedItemsChanging)
				return;

			_selectedItemsChanging = true;

			SelectedItems = (ObservableCollection<object>)sender;

			_selectedItemsChanging = false;
		}

		private void OnGridViewPreviewMouseWheel(object sender, MouseWheelEventArgs e)
		{
			
            // During a copy-paste drag on a virtualized grid, a wheel turn refreshes the selection
            // region after the delay.
            if (GridView.CopyPasteStarted)
            {
                if (GridView.EnableRowVirtualization)
                {
                    ExtendSelection();
                }
			}

            // A wheel turn with the left button held is marked handled, so later handlers do not
            // receive it.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
				e.Handled = true;
			}
        }

		/// <summary>
		/// The value passed to ScrollToHorizontalOffset is an absolute offset built from the
		/// negated change. For example, a horizontal change of -150 with no vertical change meets
		/// the -99 test and scrolls to offset 150.
		/// </summary>
		private void OnGridViewScrollChanged(object sender, ScrollChangedEventArgs e)
		{
            if (e.VerticalChange != 0)
            {
                if (e.HorizontalChange != 0)
                {
                    ((ScrollViewer)e.OriginalSource).ScrollToHorizontalOffset(-e.HorizontalChange);
                }
            }

			if (e.VerticalChange == 0)
			{
				if (e.HorizontalChange < -99)
				{
					((ScrollViewer)e.OriginalSource).ScrollToHorizontalOffset(-e.HorizontalChange);
				}
			}

			if (e.VerticalChange == 0)
			{
                // Only these exact horizontal changes, with no vertical change, are reversed.
                if (e.HorizontalChange == 10 || e.HorizontalChange == 28 || e.HorizontalChange == 20)
				{
					((ScrollViewer)e.OriginalSource).ScrollToHorizontalOffset(-e.HorizontalChange);
				}
			}

            // Any scroll movement during a copy-paste drag on a virtualized grid extends the
            // selection.
            if (e.VerticalChange != 0 || e.HorizontalChange != 0)
            {
                if (GridView.CopyPasteStarted)
                {
                    if (GridView.EnableRowVirtualization)
                    {
                        ExtendSelection();
                    }
                }
            }
        }

		/// <summary>
		/// In Extended mode, Shift copies the clicked cell's selection state onto lastCell;
		/// otherwise the clicked cell is toggled. The cell is then recorded as a region (Shift) or
		/// as a single cell.
		/// </summary>
		private async void OnSelectCell(GridViewCell gridViewCell, GridViewCell lastCell)
		{
			if (GridView.SelectionMode == System.Windows.Controls.SelectionMode.Extended)
			{
				if (Keyboard.Modifiers == ModifierKeys.Shift)
					lastCell.IsSelected = gridViewCell.IsSelected;
				else
					gridViewCell.IsSelected = !gridViewCell.IsSelected;
			}


			if (Keyboard.Modifiers == ModifierKeys.Shift)
			{
				SelectCellsPressed(gridViewCell);
			}
			else
			{
				SelectCellPressed(gridViewCell);
			}
		}
		private void SelectCellsPressed(GridViewCell gridViewCell)
		{
			try
			{
				// Single selection mode and Mixed selection unit record no regions.
				if (GridView.SelectionMode == System.Windows.Controls.SelectionMode.Single)
					return;

				if (GridView.SelectionUnit == GridViewSelectionUnit.Mixed)
					return;

				// The region is the cell's screen rectangle; a cell at screen (200, 340) sized 80
				// by 24 gives CellRegion(200, 340, 80, 24).
				var point = gridViewCell.PointToScreen(new Point(0, 0));

				var cellRegion = new CellRegion((int)point.X, (int)point.Y, (int)gridViewCell.ActualWidth, (int)gridViewCell.ActualHeight);

				GridView.SelectCellRegion(cellRegion);

				// Regions already in the list are not added again.
				if (!GridView.CopyPasteInformation.CellRegions.Contains(cellRegion))
				{
					GridView.CopyPasteInformation.CellRegions.Add(cellRegion);
				}

			}
			catch (Exception ex)
			{
				
			}
		}
		private void SelectCellPressed(GridViewCell gridViewCell)
		{
			// A cell is listed once; SelectedCells keeps click order, which paste and copy follow.
			if (!GridView.CopyPasteInformation.SelectedCells.Contains(gridViewCell))
			{
				GridView.CopyPasteInformation.SelectedCells.Add(gridViewCell);
			}
		}

		/// <summary>
		/// Waits CopyPasteSpeed, then redraws the copy-paste region and hides the corner panel by
		/// giving it zero size and opacity. As async void it returns to the caller at the await, so
		/// calls made in quick succession each refresh after their own delay.
		/// </summary>
		private async void ExtendSelection()
		{
			try
			{

				await System.Threading.Tasks.Task.Delay(GridView.CopyPasteSpeed);
				GridView.RefreshCopyPasteSelectedRegion();
				GridView.CornerPanel.Width = 0;
				GridView.CornerPanel.Height = 0;
				GridView.CornerPanel.Opacity = 0;

			}
			catch { }
		}

		/// <summary>
		/// Performs the same delayed refresh and corner-panel hiding as ExtendSelection.
		/// </summary>
		private async void DisplaySelection()
		{
			try
			{
				await System.Threading.Tasks.Task.Delay(GridView.CopyPasteSpeed);
				GridView.RefreshCopyPasteSelectedRegion();
				GridView.CornerPanel.Width = 0;
				GridView.CornerPanel.Height = 0;
				GridView.CornerPanel.Opacity = 0;
			}
			catch { }
		}

		/// <summary>
		/// Each mouse move during a copy-paste drag schedules its own delayed refresh.
		/// </summary>
		private async void OnGridViewPreviewMouseMove(object sender, MouseEventArgs e)
		{
			try
			{
				if (GridView.CopyPasteStarted)
				{
					await System.Threading.Tasks.Task.Delay(GridView.CopyPasteSpeed);
					GridView.RefreshCopyPasteSelectedRegion();
					GridView.CornerPanel.Width = 0;
					GridView.CornerPanel.Height = 0;
					GridView.CornerPanel.Opacity = 0;
				}
			}
			catch { }
		}
		/// <summary>
		/// Does nothing unless copy-paste is allowed, the program is not read-only and
		/// CopyPasteInformation exists. When CanCopy is false, Ctrl+C is swallowed and Ctrl+V is
		/// ignored.
		/// </summary>
		private void PasteCellsFromClipboard(KeyEventArgs e)
		{
			if (!GridView.CopyPasteAllowed)
				return;

			if (ProgramContext.Current.IsReadOnlyMode)
				return;

			if (GridView.CopyPasteInformation == null)
				return;

			if (!GridView.CopyPasteInformation.CanCopy)
			{
				if (e.Key == Key.C)
				{
					if (Keyboard.Modifiers == ModifierKeys.Control)
					{
						e.Handled = true;
					}
				}
				return;
			}

			if (e.Key == Key.V)
			{
				if (Keyboard.Modifiers == ModifierKeys.Control)
				{

					// Tabs and line breaks both split, and empty entries are dropped, so "a\tb" +
					// newline + "c" gives ["a","b","c"]; row and column layout is lost and values
					// apply in order.
					string[] clipboardContent = Clipboard.GetText(System.Windows.TextDataFormat.Text).Split(new string[] { "\t", Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);

					// With 3 values and 2 selected cells, only the first 2 values are used.
					int count = Math.Min(clipboardContent.Length, GridView.CopyPasteInformation.SelectedCells.Count);

					// In Mixed mode every value goes down the first selected cell's column, one
					// row each, from StartIndex on: StartIndex 4 with 3 values writes rows 4, 5
					// and 6. It stops at the end of Items, at a null item, or at an item whose
					// type differs from that cell's data.
					if (GridView.SelectionUnit == GridViewSelectionUnit.Mixed)
					{
						count = clipboardContent.Length;

						if (GridView.CopyPasteInformation.SelectedCells.Count == 0)
							return;

						var gridCell = GridView.CopyPasteInformation.SelectedCells[0];
						var gridCellName = gridCell.DataColumn.DataMemberBinding.Path.Path;
						var itemIndex = 0;

						for (int i = 0; i < count; i++)
						{


							if (itemIndex + GridView.CopyPasteInformation.StartIndex >= GridView.Items.Count)
								return;

							var item = GridView.Items[itemIndex + GridView.CopyPasteInformation.StartIndex];

							if (item == null)
								return;

							if (((FrameworkElement)gridCell).DataContext.GetType() != item.GetType())
								return;

							var props = item.GetType().GetProperties();
							foreach (var p in props)
							{
								if (p.Name == gridCellName)
								{
									// A value is written only when its string form differs; the
									// text goes through the property type's TypeDescriptor
									// converter, which throws out of this method on text it cannot
									// parse, and each changed item is sent to UpdateEntityCommand.
									if (!Convert.ToString(p.GetValue(item)).Equals(clipboardContent[i]))
									{
										item.GetType().GetProperty(gridCellName).SetValue(item, System.ComponentModel.TypeDescriptor.GetConverter(p.PropertyType).ConvertFromString(clipboardContent[i]));
										UpdateEntityCommand.Execute(item);
										break;
									}
								}

							}

							itemIndex++;
						}

					}
					else
					{
						// Otherwise the i-th value goes to the i-th selected cell; a cell with no
						// DataContext is skipped but still uses up its value.
						for (int i = 0; i < count; i++)
						{
							var selectedCell = GridView.CopyPasteInformation.SelectedCells[i];
							if (((FrameworkElement)selectedCell).DataContext != null)
							{
								var props = ((FrameworkElement)selectedCell).DataContext.GetType().GetProperties();


								var propertyCount = props.Length;
								var gridCellName = selectedCell.DataColumn.DataMemberBinding.Path.Path;
								for (int h = 0; h < propertyCount; h++)
								{

									var p = props[h];

									if (p.Name == gridCellName)
									{
										if (!Convert.ToString(p.GetValue(((FrameworkElement)selectedCell).DataContext)).Equals(clipboardContent[i]))
										{
											// The text is converted to the bound property's type,
											// as the copy wrote it out with Convert.ToString.
											selectedCell.ParentRow.Item.GetType().GetProperty(selectedCell.DataColumn.DataMemberBinding.Path.Path).SetValue(selectedCell.ParentRow.Item, System.ComponentModel.TypeDescriptor.GetConverter(p.PropertyType).ConvertFromString(clipboardContent[i]));
											UpdateEntityCommand.Execute(((FrameworkElement)selectedCell).DataContext);
											break;
										}
									}

								}
							}
						}
					}
				}
			}

			// Each selected cell's bound value is written in Convert.ToString form, which the
			// paste path converts back.
			if (e.Key == Key.C)
			{
				if (Keyboard.Modifiers == ModifierKeys.Control)
				{
					ObservableCollection<string> copiedValues = new ObservableCollection<string>();
					var count = GridView.CopyPasteInformation.SelectedCells.Count;



					for (int i = 0; i < count; i++)
					{
						var selectedCell = GridView.CopyPasteInformation.SelectedCells[i];
						if (((FrameworkElement)selectedCell).DataContext != null)
						{
							var props = ((FrameworkElement)selectedCell).DataContext.GetType().GetProperties();
							var propertyCount = props.Length;
							var gridCellName = selectedCell.DataColumn.DataMemberBinding.Path.Path;

							for (int h = 0; h < propertyCount; h++)
							{

								var p = props[h];

								if (p.Name == gridCellName)
								{
									var value = Convert.ToString(p.GetValue(((FrameworkElement)selectedCell).DataContext));
									copiedValues.Add(value);
								}

							}
						}
					}


					string clipboardText = "";

					foreach (var item in copiedValues)
					{
						// Every value is followed by a line break, so "5" and "x" give "5" newline
						// "x" newline; pasting that text splits back into the same two values.
						clipboardText = clipboardText + item + Environment.NewLine;
					}

					Clipboard.SetText(clipboardText);
					// Marked handled after the clipboard is set, so the grid's own copy does not
					// run as well.
					e.Handled = true;
				}
			}
		}

		private void OnGridPreviewMouseDown(object sender, MouseButtonEventArgs e)
		{
			HandleGridPreviewMouseDown(e);
		}

		private void HandleGridPreviewMouseDown(MouseButtonEventArgs e)
		{
			// The three checks are independent: a single left press, a double left press and a
			// single right press each go to their own handler; other click counts or buttons reach
			// none.
			if (e.ClickCount == 1)
			{
				if (e.LeftButton == MouseButtonState.Pressed)
				{
					HandlePreviewMouseDown(e);
				}
			}

			if (e.ClickCount == 2)
			{
				if (e.LeftButton == MouseButtonState.Pressed)
				{
					HandlePreviewDoubleClick(e);
				}
			}

			if (e.ClickCount == 1)
			{
				if (e.RightButton == MouseButtonState.Pressed)
				{
					HandlePreviewRightClick(e);
				}
			}
		}
	}
}
