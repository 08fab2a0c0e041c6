/*
 * Shows two item lists against each other as a grid of access cells. HorizontalItems and
 * VerticalItems each fill a grid whose columns come from a ColumnsDataModel, and the
 * LockchartAccesses part between them draws one cell per pair, with an info line beside each list.
 * The shared scroll state is hiddenColumns and hiddenRows, the 1-based first visible item on each
 * axis: the custom scrollbars write it, each grid's own scroll viewer writes it back when scrolled
 * directly, and hit tests and keyboard moves read it. Property callbacks that fire before
 * OnApplyTemplate only record flags, and FindElements replays them once the template parts exist.
 * Accesses and status come from DataProvider and edits go to DataEditor, each call carrying the
 * flip state.
 */
namespace ElvoTor.CustomControls.Lockchart
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Collections.Specialized;
	using System.Drawing.Text;
	using System.Globalization;
	using System.Linq;
	using System.Reflection;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;
	using System.Windows.Data;
	using System.Windows.Input;
	using System.Windows.Interop;
	using System.Windows.Media;
	using System.Windows.Threading;
	using ElvoTor.CustomControls.Interfaces;
	using ElvoTor.DataModel.SubModel.Accesses;
	using ElvoTor.StyleSelectors;
	using ElvoTor.Themes.Utils;
	using ElvoTor.Types.Jobs;
	using ElvoTor.Types.Lockchart;
	using ElvoTor.UIModel.Columns;
	using ElvoTor.Utils.UI;
	using Telerik.Windows.Controls;
	using Telerik.Windows.Controls.GridView;

	public partial class Lockchart : System.Windows.Controls.Control, ILockchartController
	{
		/// <summary>
		/// Names of the routed events and properties below, held behind the program's hidden strings.
		/// </summary>
		private static string nameoff(int id) => A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(id);

		/// <summary>
		/// Passed as the third argument to both info lines' Initialize in FindElements.
		/// </summary>
		private const int offsetSuperiorLine = 35;

		/// <summary>
		/// Lower bound, in pixels, for the thumb length of both custom scrollbars. With a 700 px
		/// track, 20 visible items and 2000 items the computed thumb is 700 * 20 / 2000 = 7 px,
		/// which is raised to 16.
		/// </summary>
		private const double MinScrollWidth = 16d;

		/// <summary>
		/// Bubbling event raised by PartSplitter_Moved after the new splitter position has been
		/// stored in SplitterLeft and SplitterTop.
		/// </summary>
		public static readonly RoutedEvent SplitterMovedEvent = EventManager.RegisterRoutedEvent(nameoff(155666), RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(Lockchart));

		/// <summary>
		/// Width of the splitter's items column. The change callback only applies it once the
		/// splitter part exists, and FindElements reapplies the stored value after the template is
		/// loaded.
		/// </summary>
		public static readonly DependencyProperty SplitterLeftProperty = DependencyProperty.Register(nameoff(42392), typeof(double), typeof(Lockchart), new PropertyMetadata(new PropertyChangedCallback(OnSplitterLeftChanged)));

		public static readonly DependencyProperty SplitterTopProperty = DependencyProperty.Register(nameoff(42417), typeof(double), typeof(Lockchart), new PropertyMetadata(new PropertyChangedCallback(OnSplitterTopChanged)));

		/// <summary>
		/// Set by SetupFieldsAffected when it reaches the last field and cleared when a new
		/// horizontal columns model arrives; HorizontalColumn_Loaded does nothing until it is true.
		/// </summary>
		private bool _HorizontalDataGridColumnsLoaded = false;

		private bool _VerticalDataGridColumnsLoaded = false;

		/// <summary>
		/// Set once the vertical grid's Loaded handler has found its scroll viewer;
		/// VerticalColumn_Loaded waits for it before applying widths.
		/// </summary>
		private bool IsLoadedVerticalScrollViewer = false;

		private bool IsLoadedHorizontalScrollViewer = false;

		/// <summary>
		/// True while the axes are swapped. It is exposed as Flipped and passed to every
		/// DataProvider and DataEditor call so they can tell which list is on which axis.
		/// </summary>
		private bool _RealFlip;

		/// <summary>
		/// Records that VerticalColumns was assigned before the template was applied, so
		/// FindElements runs the columns callback again once the grid exists.
		/// </summary>
		private bool _VerticalColumnsSetted;

		private bool _HorizontalColumnsSetted;

		/// <summary>
		/// While true, the vertical grid's Loaded handler and VerticalColumn_Loaded copy the model
		/// widths onto the columns. It is cleared while column building waits for data and set
		/// again when data or items arrive.
		/// </summary>
		private bool _VerticalColumnsWidthLoaded;

		private bool _HorizontalColumnsWidthLoaded;

		/// <summary>
		/// Allows one width pass per column rebuild: SetupFieldsAffected hooks Loaded only while it
		/// is set, and VerticalColumn_Loaded clears it after applying widths so the remaining
		/// columns skip.
		/// </summary>
		private bool _VerticalColumnsInitLoaded;

		private bool _HorizontalColumnsInitLoaded;

		/// <summary>
		/// Last seen visibility of the vertical grid's own horizontal scrollbar. The LayoutUpdated
		/// handler calls UpdateScrollBars only when this changes, because UpdateScrollBars itself
		/// causes new layout passes.
		/// </summary>
		private bool _PartVerticalDataGridScrollBar;

		private bool _PartHorizontalDataGridScrollBar;

		/// <summary>
		/// Set on mouse-down over the horizontal scrollbar and cleared by a Scroll event of the
		/// listed kinds or by mouse-up; while it is set, OnHorizontalValueChanged returns without
		/// moving anything.
		/// </summary>
		private bool _Horizontal;

		private bool _Vertical;

		/// <summary>
		/// True for the duration of Flip. UpdateScrollBars and every repaint method return at once
		/// while it is set, so the intermediate states (null item lists, swapped columns) are never
		/// measured or drawn.
		/// </summary>
		private bool _AfectingChangesToLockchart;

		/// <summary>
		/// Gap width passed to the accesses part in Initialize and SetZoom.
		/// </summary>
		private int separationWidth;

		/// <summary>
		/// The collection whose CollectionChanged is currently subscribed. It is kept so the
		/// handler can be removed from the old collection when HorizontalItems is replaced.
		/// </summary>
		private ObservableCollection<object> _HorizontalItemsCollection;

		private ObservableCollection<object> _VerticalItemsCollection;

		/// <summary>
		/// Coalesces a burst of vertical collection changes into one dispatcher callback: the first
		/// change sets it and posts the work, later changes return until that callback clears it.
		/// </summary>
		private bool _NormalVerticalChange;

		/// <summary>
		/// Set when the horizontal columns arrived while the grid had an items source but no items;
		/// the next item change then builds the columns.
		/// </summary>
		private bool _HorizontalDataGridItemsLoaded;

		private bool _VerticalDataGridItemsLoaded;

		/// <summary>
		/// Size in pixels of one item cell along either axis. Every conversion between item indexes
		/// and pixels divides or multiplies by it, so it must stay above zero; SetupZoom and
		/// SetZoom change it.
		/// </summary>
		private int RowHeight = 35;

		/// <summary>
		/// 1-based index of the first visible horizontal item, kept equal to the horizontal
		/// scrollbar value and exposed as FirstColumn. A value of 1 means nothing is scrolled off;
		/// 3 means items 0 and 1 are hidden.
		/// </summary>
		private int hiddenColumns = 1;

		/// <summary>
		/// Vertical counterpart of hiddenColumns, exposed as FirstRow.
		/// </summary>
		private int hiddenRows = 1;

		/// <summary>
		/// Cell border width handed to the accesses part and both info lines.
		/// </summary>
		private int BorderWidth = 4;

		/// <summary>
		/// Font size applied to both grids in FindElements and SetZoom.
		/// </summary>
		private double fontSize = 12d;

		// VERTICAL COLUMNS
		// The idea behind these dependency properties is to separate the columns stablished in the model from the actual columns showed in the UI
		public static readonly DependencyProperty VerticalColumnsProperty = DependencyProperty.Register(nameoff(42440), typeof(ColumnsDataModel), typeof(Lockchart), new PropertyMetadata(new PropertyChangedCallback(OnVerticalColumnsChanged)));

		// HORIZONTAL COLUMNS
		// The idea behind these dependency properties is to separate the columns stablished in the model from the actual columns showed in the UI
		public static readonly DependencyProperty HorizontalColumnsProperty = DependencyProperty.Register(nameoff(42471), typeof(ColumnsDataModel), typeof(Lockchart), new PropertyMetadata(new PropertyChangedCallback(OnHorizontalColumnsChanged)));

		/// <summary>
		/// Items between the range anchor and its moving end, in ascending index order.
		/// SetReportRange and mouse drags fill it and ClearSelection empties it; the public setter
		/// replaces the instance rather than its contents.
		/// </summary>
		private ObservableCollection<object> selectedHorizontalItems = new ObservableCollection<object>();

		private ObservableCollection<object> selectedVerticalItems = new ObservableCollection<object>();

		/// <summary>
		/// Horizontal counterpart of _NormalVerticalChange.
		/// </summary>
		private bool _NormalChange;

		public static readonly RoutedEvent VerticalColumnsChangedEvent = EventManager.RegisterRoutedEvent(nameoff(155693), RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(Lockchart));

		public static readonly RoutedEvent HorizontalColumnsChangedEvent = EventManager.RegisterRoutedEvent(nameoff(155738), RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(Lockchart));

		/// <summary>
		/// Changing the selected horizontal item redraws the accesses and both info lines through
		/// OnSelectedHorizontalItemChanged.
		/// </summary>
		public static readonly DependencyProperty SelectedHorizontalItemProperty = DependencyProperty.Register(nameoff(42609), typeof(object), typeof(Lockchart), new PropertyMetadata(null, new PropertyChangedCallback(OnSelectedHorizontalItemChanged)));

		/// <summary>
		/// Setting this binds the horizontal grid to the new collection and moves the
		/// CollectionChanged subscription to it.
		/// </summary>
		public static readonly DependencyProperty HorizontalItemsProperty = DependencyProperty.Register(nameoff(42578), typeof(ObservableCollection<object>), typeof(Lockchart), new PropertyMetadata(null, new PropertyChangedCallback(OnHorizontalItemsChanged)));

		/// <summary>
		/// Gates range selection: Shift+arrow extension and mouse-drag selection do nothing while
		/// it is false.
		/// </summary>
		public static readonly DependencyProperty MultipleSelectionEnabledProperty = DependencyProperty.Register(nameoff(155787), typeof(bool), typeof(Lockchart));

		public static readonly DependencyProperty SelectedVerticalItemProperty = DependencyProperty.Register(nameoff(42688), typeof(object), typeof(Lockchart), new PropertyMetadata(null, new PropertyChangedCallback(OnSelectedVerticalItemChanged)));

		public static readonly DependencyProperty VerticalItemsProperty = DependencyProperty.Register(nameoff(42661), typeof(ObservableCollection<object>), typeof(Lockchart), new PropertyMetadata(null, new PropertyChangedCallback(OnVerticalItemsChanged)));

		/// <summary>
		/// Source of all cell and status data; AskForAccesses and AskForStatus call it without a
		/// null check, so it must be set before the accesses part requests data.
		/// </summary>
		public static readonly DependencyProperty DataProviderProperty = DependencyProperty.Register(nameoff(155836), typeof(ILockchartDataProvider), typeof(Lockchart));

		/// <summary>
		/// Optional receiver of cell edits; when it is null, edits report false and nothing is
		/// repainted.
		/// </summary>
		public static readonly DependencyProperty DataEditorProperty = DependencyProperty.Register(nameoff(155861), typeof(ILockchartDataEditor), typeof(Lockchart));

		/// <summary>
		/// Write-only; FindElements assigns this control to it.
		/// </summary>
		public static readonly DependencyProperty LockchartControllerProperty = DependencyProperty.Register(nameoff(155882), typeof(ILockchartController), typeof(Lockchart));

		/// <summary>
		/// Grid listing VerticalItems, resolved from the template in FindElements.
		/// </summary>
		private CustomRadGridView _PartVerticalDataGrid;

		private CustomRadGridView _PartHorizontalDataGrid;

		private LockchartSplitter _PartSplitter;

		/// <summary>
		/// Part that draws the access cells; its actual size defines the visible item counts used
		/// throughout.
		/// </summary>
		private LockchartAccesses _PartAccessesDataGrid;

		private ScrollBar _PART_HORIZONTALSCROLLBAR;

		private ScrollBar _PART_VERTICALSCROLLBAR;

		private Border _PART_BOTTOM_RIGHT_CORNER;

		/// <summary>
		/// Scroll viewer inside the horizontal grid, found when that grid raises Loaded; it stays
		/// null until then, and the scroll-value handlers rely on it.
		/// </summary>
		private GridViewScrollViewer CurrentHorizontalScrollViewer = null;

		private GridViewScrollViewer CurrentVerticalScrollViewer = null;

		private LockchartInfoLine _PartHorizontalInfoLine;

		private LockchartInfoLine _PartVerticalInfoLine;

		private Grid _PartVerticalHeaderContainer;

		private Grid _PartCorner;

		/// <summary>
		/// Points the control at its default style, which must supply every named part FindElements
		/// looks up.
		/// </summary>
		static Lockchart()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(Lockchart), new FrameworkPropertyMetadata(typeof(Lockchart)));
		}

		public Lockchart()
		{
		}

		public event RoutedEventHandler SplitterMoved
		{
			add
			{
				AddHandler(SplitterMovedEvent, value);
			}
			remove
			{
				RemoveHandler(SplitterMovedEvent, value);
			}
		}

		public double SplitterLeft
		{
			get
			{
				return (double)GetValue(SplitterLeftProperty);
			}
			set
			{
				SetValue(SplitterLeftProperty, value);
			}
		}

		public double SplitterTop
		{
			get
			{
				return (double)GetValue(SplitterTopProperty);
			}
			set
			{
				SetValue(SplitterTopProperty, value);
			}
		}

		/// <summary>
		/// 1-based index of the first visible row, the same value as hiddenRows.
		/// </summary>
		public int FirstRow
		{
			get
			{
				return hiddenRows;
			}
		}

		public int FirstColumn
		{
			get
			{
				return hiddenColumns;
			}
		}

		public ColumnsDataModel VerticalColumns
		{
			get
			{
				return (ColumnsDataModel)GetValue(VerticalColumnsProperty);
			}

			set
			{
				SetValue(VerticalColumnsProperty, value);
			}
		}

		public ColumnsDataModel HorizontalColumns
		{
			get
			{
				return (ColumnsDataModel)GetValue(HorizontalColumnsProperty);
			}

			set
			{
				SetValue(HorizontalColumnsProperty, value);
			}
		}

		public event RoutedEventHandler VerticalColumnsChanged
		{
			add
			{
				AddHandler(VerticalColumnsChangedEvent, value);
			}
			remove
			{
				RemoveHandler(VerticalColumnsChangedEvent, value);
			}
		}

		public event RoutedEventHandler HorizontalColumnsChanged
		{
			add
			{
				AddHandler(HorizontalColumnsChangedEvent, value);
			}
			remove
			{
				RemoveHandler(HorizontalColumnsChangedEvent, value);
			}
		}

		public object SelectedHorizontalItem
		{
			get { return GetValue(SelectedHorizontalItemProperty); }
			set { SetValue(SelectedHorizontalItemProperty, value); }
		}

		public ObservableCollection<object> HorizontalItems
		{
			get
			{
				return (ObservableCollection<object>)GetValue(HorizontalItemsProperty);
			}

			set
			{
				SetValue(HorizontalItemsProperty, value);
			}
		}

		public ObservableCollection<object> SelectedHorizontalItems
		{
			get
			{
				return selectedHorizontalItems;
			}

			set
			{
				selectedHorizontalItems = value;
			}
		}

		public ObservableCollection<object> SelectedVerticalItems
		{
			get
			{
				return selectedVerticalItems;
			}

			set
			{
				selectedVerticalItems = value;
			}
		}

		public bool MultipleSelectionEnabled
		{
			get
			{
				return (bool)GetValue(MultipleSelectionEnabledProperty);
			}

			set
			{
				SetValue(MultipleSelectionEnabledProperty, value);
			}
		}

		/// <summary>
		/// Reads the grid's current item directly, so it needs the template to have been applied.
		/// </summary>
		public object SelectedLockchartVerticalItem
		{
			get
			{
				return _PartVerticalDataGrid.CurrentItem;
			}

			set
			{
				_PartVerticalDataGrid.CurrentItem = value;
			}
		}

		public object SelectedLockchartHorizontalItem
		{
			get
			{
				return _PartHorizontalDataGrid.CurrentItem;
			}

			set
			{
				_PartHorizontalDataGrid.CurrentItem = value;
			}
		}

		/// <summary>
		/// 0-based anchor of the horizontal range; LastHorizontalItemXPos is the moving end, and
		/// HorizontalInvertedSelection is true when the end lies before the anchor.
		/// </summary>
		public int FirstHorizontalItemXPos { get; private set; }

		public int FirstVerticalItemYPos { get; private set; }

		public int LastHorizontalItemXPos { get; private set; }

		public int LastVerticalItemYPos { get; private set; }

		public bool HorizontalInvertedSelection { get; private set; }

		public bool VerticalInvertedSelection { get; private set; }

		// HORIZONTAL

		private static void OnSelectedHorizontalItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// Both redraw calls return at once during Flip, so selection changes made there are
			// drawn only by the final repaint.
			Lockchart parentObj = (Lockchart)d;
			parentObj.RedrawAccesses();
			parentObj.RepaintInfoLines();
		}

		private static void OnHorizontalItemsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((Lockchart)d).OnHorizontalItemsChangedCallback(e.NewValue);
		}

		/// <summary>
		/// Does nothing before the template is applied; FindElements calls it again with the
		/// current value. A null or non-ObservableCollection value still becomes the grid's
		/// ItemsSource, but no handler is attached and nothing is repainted.
		/// </summary>
		private void OnHorizontalItemsChangedCallback(object newValue)
		{
			if (_PartHorizontalDataGrid == null)
			{
				return;
			}

			_PartHorizontalDataGrid.ItemsSource = newValue;
			if (_HorizontalItemsCollection != null)
			{
				// The old subscription is removed before the new one is added, so replacing the
				// list never leaves two handlers on one collection.
				_HorizontalItemsCollection.CollectionChanged -= new NotifyCollectionChangedEventHandler(HorizontalItemsCollectionChanged);
			}

			_HorizontalItemsCollection = newValue as ObservableCollection<object>;
			if (_HorizontalItemsCollection != null)
			{
				_HorizontalItemsCollection.CollectionChanged += new NotifyCollectionChangedEventHandler(HorizontalItemsCollectionChanged);

				RepaintAccesses();
				RepaintHorizontalInfoLine();
				UpdateScrollBars();
			}
		}

		/// <summary>
		/// Also attached to the grid's own Items collection by OnHorizontalColumnsChangedCallback.
		/// The first change posts one Render-priority callback and later changes are dropped until
		/// it runs, so adding 100 items triggers one recalculation.
		/// </summary>
		private void HorizontalItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (_NormalChange)
			{
				return;
			}

			_NormalChange = true;
			_ = Dispatcher.BeginInvoke(new Action(() =>
			{
				_NormalChange = false;
				UpdateHorizontalScroll();
				UpdateScrollBars();
				RepaintAccesses();
				RepaintHorizontalInfoLine();

				if (_PartHorizontalDataGrid == null)
				{
					return;
				}

				// Marks widths and the first column pass as pending, so columns built after this
				// get their widths from the model once they load.
				_HorizontalColumnsWidthLoaded = true;
				_HorizontalColumnsInitLoaded = true;
				// Only when the columns arrived while the grid was still empty: the deferred
				// column build happens now that items exist, and the flag is cleared so it happens
				// once.
				if (_HorizontalDataGridItemsLoaded)
				{
					if (HorizontalColumns != null)
					{
						_HorizontalDataGridItemsLoaded = false;
						SetupFieldsAffected(_PartHorizontalDataGrid, HorizontalColumns, false);
					}
				}
			}), DispatcherPriority.Render);
		}

		public object SelectedVerticalItem
		{
			get { return GetValue(SelectedVerticalItemProperty); }
			set { SetValue(SelectedVerticalItemProperty, value); }
		}

		public ObservableCollection<object> VerticalItems
		{
			get
			{
				return (ObservableCollection<object>)GetValue(VerticalItemsProperty);
			}

			set
			{
				SetValue(VerticalItemsProperty, value);
			}
		}

		private static void OnSelectedVerticalItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			Lockchart parentObj = (Lockchart)d;
			parentObj.RedrawAccesses();
			parentObj.RepaintInfoLines();
		}

		private static void OnVerticalItemsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((Lockchart)d).OnVerticalItemsChangedCallback(e.NewValue);
		}

		/// <summary>
		/// Vertical counterpart of OnHorizontalItemsChangedCallback, with the same pre-template
		/// return and subscription swap.
		/// </summary>
		private void OnVerticalItemsChangedCallback(object newValue)
		{
			if (_PartVerticalDataGrid == null)
			{
				return;
			}

			_PartVerticalDataGrid.ItemsSource = newValue;
			if (_VerticalItemsCollection != null)
			{
				_VerticalItemsCollection.CollectionChanged -= new NotifyCollectionChangedEventHandler(VerticalItemsCollectionChanged);
			}

			_VerticalItemsCollection = newValue as ObservableCollection<object>;
			if (_VerticalItemsCollection != null)
			{
				_VerticalItemsCollection.CollectionChanged += new NotifyCollectionChangedEventHandler(VerticalItemsCollectionChanged);
				UpdateScrollBars();
				RepaintAccesses();
				RepaintVerticalInfoLine();
			}
		}

		/// <summary>
		/// Vertical counterpart of HorizontalItemsCollectionChanged, also hooked to the vertical
		/// grid's Items collection while column building waits for data.
		/// </summary>
		private void VerticalItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (_NormalVerticalChange)
			{
				return;
			}

			_NormalVerticalChange = true;
			_ = Dispatcher.BeginInvoke(
											new Action(() =>
												{
													_NormalVerticalChange = false;
													UpdateVerticalScroll();
													UpdateScrollBars();
													RepaintAccesses();
													RepaintVerticalInfoLine();
													if (_PartVerticalDataGrid == null)
													{
														return;
													}

													_VerticalColumnsWidthLoaded = true;
													_VerticalColumnsInitLoaded = true;
													if (_VerticalDataGridItemsLoaded)
													{
														if (VerticalColumns != null)
														{
															_VerticalDataGridItemsLoaded = false;
															SetupFieldsAffected(_PartVerticalDataGrid, VerticalColumns, true);
														}
													}
												}),
											DispatcherPriority.Render);
		}

		/// <summary>
		/// Pulls hiddenRows back when the list has shrunk below the visible window. With 50 items
		/// and 700 px of height at RowHeight 35, 20 rows fit; hiddenRows 40 fails 40 + 20 &lt;= 50
		/// and becomes max(1, min(40, 50 - 20 + 1)) = 31, and the scrollbar value is then set to
		/// 30.
		/// </summary>
		private void UpdateVerticalScroll()
		{
			if (VerticalItems == null)
			{
				return;
			}

			double heightToWork = _PartAccessesDataGrid.ActualHeight;
			if (_PART_HORIZONTALSCROLLBAR.Visibility == Visibility.Visible)
			{
				heightToWork -= _PART_HORIZONTALSCROLLBAR.ActualHeight;
			}

			double itemsVisible = Math.Floor(heightToWork / RowHeight);

			if (hiddenRows + itemsVisible > VerticalItems.Count)
			{
				hiddenRows = Math.Max(1, Math.Min(hiddenRows, (int)(VerticalItems.Count - itemsVisible + 1)));
				_PART_VERTICALSCROLLBAR.Value = hiddenRows - 1;
			}
		}

		/// <summary>
		/// Horizontal counterpart of UpdateVerticalScroll, clamping hiddenColumns against
		/// HorizontalItems.Count and writing hiddenColumns - 1 to the horizontal scrollbar.
		/// </summary>
		private void UpdateHorizontalScroll()
		{
			if (HorizontalItems == null)
			{
				return;
			}

			double widthToWork = _PartAccessesDataGrid.ActualWidth;
			if (_PART_VERTICALSCROLLBAR.Visibility == Visibility.Visible)
			{
				widthToWork -= _PART_HORIZONTALSCROLLBAR.ActualHeight;
			}

			double itemsVisible = Math.Floor(widthToWork / RowHeight);

			if (hiddenColumns + itemsVisible > HorizontalItems.Count)
			{
				hiddenColumns = Math.Max(1, Math.Min(hiddenColumns, (int)(HorizontalItems.Count - itemsVisible + 1)));
				_PART_HORIZONTALSCROLLBAR.Value = hiddenColumns - 1;
			}
		}

		public ILockchartDataProvider DataProvider
		{
			get { return (ILockchartDataProvider)GetValue(DataProviderProperty); }
			set { SetValue(DataProviderProperty, value); }
		}

		public ILockchartDataEditor DataEditor
		{
			get { return (ILockchartDataEditor)GetValue(DataEditorProperty); }
			set { SetValue(DataEditorProperty, value); }
		}

		public ILockchartController LockchartController
		{
			set { SetValue(LockchartControllerProperty, value); }
		}

		/// <summary>
		/// Template parts exist only after the base call, so FindElements runs here and replays any
		/// state that was assigned earlier.
		/// </summary>
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			FindElements();
		}

		/// <summary>
		/// Drawable area of the accesses part with visible scrollbars removed: 800 x 600 with a 17
		/// px wide vertical bar gives 783 x 600.
		/// </summary>
		public Size GetAccessesRegionSize()
		{
			Size size = new Size(_PartAccessesDataGrid.ActualWidth, _PartAccessesDataGrid.ActualHeight);
			if (_PART_VERTICALSCROLLBAR.Visibility == Visibility.Visible)
			{
				// VERTICAL
				size.Width = size.Width - _PART_VERTICALSCROLLBAR.ActualWidth;
			}

			if (_PART_HORIZONTALSCROLLBAR.Visibility == Visibility.Visible)
			{
				// HORIZONTAL
				size.Height = size.Height - _PART_HORIZONTALSCROLLBAR.ActualHeight;
			}

			return size;
		}

		/// <summary>
		/// Returns the rendered size of the info line beside the requested list.
		/// </summary>
		public Size GetLineInfoRegionSize(bool isVertical)
		{
			if (isVertical)
			{
				return new Size(_PartVerticalInfoLine.ActualWidth, _PartVerticalInfoLine.ActualHeight);
			}
			else
			{
				return new Size(_PartHorizontalInfoLine.ActualWidth, _PartHorizontalInfoLine.ActualHeight);
			}
		}

		/// <summary>
		/// Takes 1-based item numbers and stores them as 0-based positions. For (3, 1, 2, 5) the
		/// horizontal anchor is 2 and the end 0, so the range is inverted and items 0 to 2 are
		/// added; the vertical range covers items 1 to 4. Both lists must be non-null and every
		/// number in range, or the indexer throws.
		/// </summary>
		public void SetReportRange(int firstHorizontalItem, int lastHorizontalItem, int firstVerticalItem, int lastVerticalItem)
		{
			// Empties both selected-item lists first; the positions it sets from the old selection
			// are overwritten just below.
			ClearSelection();
			FirstHorizontalItemXPos = firstHorizontalItem - 1;
			LastHorizontalItemXPos = lastHorizontalItem - 1;
			FirstVerticalItemYPos = firstVerticalItem - 1;
			LastVerticalItemYPos = lastVerticalItem - 1;
			SelectedHorizontalItem = HorizontalItems[FirstHorizontalItemXPos];
			SelectedVerticalItem = VerticalItems[FirstVerticalItemYPos];

			// HORIZONTAL
			if (LastHorizontalItemXPos < FirstHorizontalItemXPos)
			{
				// Inverted ranges are still added in ascending index order; only the flag records
				// the direction.
				HorizontalInvertedSelection = true;
				for (int i = LastHorizontalItemXPos; i <= FirstHorizontalItemXPos; i++)
				{
					SelectedHorizontalItems.Add(HorizontalItems[i]);
				}
			}
			else
			{
				HorizontalInvertedSelection = false;
				for (int i = FirstHorizontalItemXPos; i <= LastHorizontalItemXPos; i++)
				{
					SelectedHorizontalItems.Add(HorizontalItems[i]);
				}
			}

			// VERTICAL
			if (LastVerticalItemYPos < FirstVerticalItemYPos)
			{
				VerticalInvertedSelection = true;
				for (int i = LastVerticalItemYPos; i <= FirstVerticalItemYPos; i++)
				{
					SelectedVerticalItems.Add(VerticalItems[i]);
				}
			}
			else
			{
				VerticalInvertedSelection = false;
				for (int i = FirstVerticalItemYPos; i <= LastVerticalItemYPos; i++)
				{
					SelectedVerticalItems.Add(VerticalItems[i]);
				}
			}

			RedrawAccesses();
		}

		public bool Flipped
		{
			get
			{
				return _RealFlip;
			}
		}

		/// <summary>
		/// Only records the orientation; no items, columns or views are swapped.
		/// </summary>
		public void SetInitialFlippedState(bool flipped)
		{
			_RealFlip = flipped;
		}

		/// <summary>
		/// Swaps both item lists, both column models and both selected items between the axes with
		/// drawing suppressed, then reinitializes the parts and repaints once. The items are copied
		/// into new collections first, because setting the properties to null detaches the grids;
		/// the collections bound afterwards are those copies, not the caller's originals.
		/// </summary>
		public void Flip()
		{
			try
			{
				_AfectingChangesToLockchart = true;

				// Flip -> Calc
				_RealFlip = !_RealFlip;

				// Keep a copy of selections in the original sense
				object oldSelectedHorizontalItem = SelectedHorizontalItem;
				object oldSelectedVerticalItem = SelectedVerticalItem;

				// Get a list of objects
				ObservableCollection<object> oldHorizontalItems = new ObservableCollection<object>();
				ObservableCollection<object> oldVerticalItems = new ObservableCollection<object>();
				foreach (object o in this.HorizontalItems)
				{
					oldHorizontalItems.Add(o);
				}

				foreach (object o in this.VerticalItems)
				{
					oldVerticalItems.Add(o);
				}

				// Process changes
				HorizontalItems = null;
				VerticalItems = null;

				ColumnsDataModel oldVerticalColumns, oldHorizontalColumns;
				oldVerticalColumns = VerticalColumns;
				oldHorizontalColumns = HorizontalColumns;
				VerticalColumns = oldHorizontalColumns;
				HorizontalColumns = oldVerticalColumns;

				// Calc -> Data
				OnVerticalColumnsChangedCallback(VerticalColumns);
				OnHorizontalColumnsChangedCallback(HorizontalColumns);
				OnHorizontalItemsChangedCallback(HorizontalItems);
				OnVerticalItemsChangedCallback(VerticalItems);

				// Process the items aswell
				HorizontalItems = oldVerticalItems;
				VerticalItems = oldHorizontalItems;
				OnHorizontalItemsChangedCallback(HorizontalItems);
				OnVerticalItemsChangedCallback(VerticalItems);
				SelectedHorizontalItem = oldSelectedVerticalItem;
				SelectedVerticalItem = oldSelectedHorizontalItem;

				// Cleared before Initialize and the repaint calls so they are not skipped; the
				// finally block clears it as well if any step throws.
				_AfectingChangesToLockchart = false;

				_PartAccessesDataGrid.Initialize(this, RowHeight, BorderWidth, separationWidth);
				_PartHorizontalInfoLine.Initialize(this, RowHeight, 34, BorderWidth, false);
				_PartVerticalInfoLine.Initialize(this, RowHeight, 34, BorderWidth, true);

				// Collapses the range onto the swapped selected items.
				ClearSelection();

				UpdateScrollBars();
				RepaintAccesses();
				RepaintInfoLines();
			}
			finally
			{
				_AfectingChangesToLockchart = false;
			}
		}

		/// <summary>
		/// Only stores the zoom values; nothing is pushed to the parts, so it suits the time before
		/// the template exists, and FindElements applies them later.
		/// </summary>
		public void SetupZoom(int rowHeight, double fontSize, int borderWidth, int separationWidth)
		{
			RowHeight = rowHeight;
			BorderWidth = borderWidth;
			this.separationWidth = separationWidth;
			this.fontSize = fontSize;
		}

		/// <summary>
		/// Applies a new zoom to live parts. The two value handlers at the end convert the
		/// unchanged first-visible indexes into pixel offsets for the new row height, for example
		/// hiddenRows 5 at RowHeight 20 scrolls the grid to 80.
		/// </summary>
		public void SetZoom(int rowHeight, double fontSize, int borderWidth, int separationWidth)
		{
			this.fontSize = fontSize;
			RowHeight = rowHeight;
			BorderWidth = borderWidth;
			this.separationWidth = separationWidth;
			_PartHorizontalDataGrid.RowHeight = rowHeight;
			_PartHorizontalDataGrid.FontSize = fontSize;
			_PartVerticalDataGrid.RowHeight = rowHeight;
			_PartVerticalDataGrid.FontSize = fontSize;
			UpdateScrollBars();
			_PartAccessesDataGrid.SetZoom(rowHeight, borderWidth, separationWidth);
			_PartHorizontalInfoLine.SetZoom(rowHeight, borderWidth);
			_PartVerticalInfoLine.SetZoom(rowHeight, borderWidth);
			OnVerticalValueChanged(null, null);
			OnHorizontalValueChanged(null, null);
		}

		/// <summary>
		/// Rebuilds the columns of the chosen grid from the given model.
		/// </summary>
		public void SetupFieldsAffected(ColumnsDataModel columns, bool isVertical)
		{
			if (isVertical)
			{
				SetupFieldsAffected(_PartVerticalDataGrid, columns, true);
				return;
			}

			SetupFieldsAffected(_PartHorizontalDataGrid, columns, false);
		}

		/// <summary>
		/// Returns during Flip and before the accesses part exists; otherwise asks that part for
		/// RefreshAccessesArea.
		/// </summary>
		public void RepaintAccesses()
		{
			if (_AfectingChangesToLockchart)
			{
				return;
			}

			if (_PartAccessesDataGrid == null)
			{
				return;
			}

			_PartAccessesDataGrid.RefreshAccessesArea();
		}

		/// <summary>
		/// Same guards as RepaintAccesses, but calls RedrawAccessesArea; selection changes use this
		/// one.
		/// </summary>
		public void RedrawAccesses()
		{
			if (_AfectingChangesToLockchart)
			{
				return;
			}

			if (_PartAccessesDataGrid == null)
			{
				return;
			}

			_PartAccessesDataGrid.RedrawAccessesArea();
		}

		public void Repaint()
		{
			if (_AfectingChangesToLockchart)
			{
				return;
			}

			RepaintAccesses();
			RepaintInfoLines();
		}

		/// <summary>
		/// Also returns when either info line is still missing, so it can run before the template
		/// is applied.
		/// </summary>
		public void RepaintInfoLines()
		{
			if (_AfectingChangesToLockchart)
			{
				return;
			}

			if (_PartHorizontalInfoLine == null || _PartVerticalInfoLine == null)
			{
				return;
			}

			_PartHorizontalInfoLine.RefreshLineInfo();
			_PartVerticalInfoLine.RefreshLineInfo();
		}

		/// <summary>
		/// Returns during Flip; otherwise refreshes the vertical info line only.
		/// </summary>
		public void RepaintVerticalInfoLine()
		{
			if (_AfectingChangesToLockchart)
			{
				return;
			}

			_PartVerticalInfoLine.RefreshLineInfo();
		}

		public void RepaintHorizontalInfoLine()
		{
			if (_AfectingChangesToLockchart)
			{
				return;
			}

			_PartHorizontalInfoLine.RefreshLineInfo();
		}

		/// <summary>
		/// Focus goes to the control itself, where LockchartPreviewKeyDown is attached.
		/// </summary>
		public void GiveFocusToLockchartAccesses()
		{
			_ = Focus();
		}

		/// <summary>
		/// Scrolls whichever axis currently carries the vertical list: the horizontal one when
		/// flipped. The handler is called directly so offsets update even when the scrollbar value
		/// does not change and ValueChanged does not fire.
		/// </summary>
		public void ScrollToItem(int indexToScroll)
		{
			if (Flipped)
			{
				// Horizontal
				_PART_HORIZONTALSCROLLBAR.Value = indexToScroll;
				OnHorizontalValueChanged(null, null);
			}
			else
			{
				// Vertical
				_PART_VERTICALSCROLLBAR.Value = indexToScroll;
				OnVerticalValueChanged(null, null);
			}
		}

		/// <summary>
		/// Passes both full item lists, the requested index range and the flip state; DataProvider
		/// must be set.
		/// </summary>
		public AccessTypes[,] AskForAccesses(int fromColumn, int fromRow, int toColumn, int toRow)
		{
			return DataProvider.RequestAccesses(HorizontalItems, VerticalItems, fromColumn, fromRow, toColumn, toRow, Flipped);
		}

		public JobElementStatus[] AskForStatus(int fromItem, int toItem, bool isVertical)
		{
			return DataProvider.RequestStatus(HorizontalItems, VerticalItems, fromItem, toItem, isVertical, Flipped);
		}

		/// <summary>
		/// Coordinates here are 1-based; both callers add 1 to their 0-based cell indexes. A true
		/// result tells the caller to repaint.
		/// </summary>
		private bool EditingAccessResult(int x, int y, LockchartAccessSide side)
		{
			if (DataEditor == null)
			{
				return false;
			}

			return DataEditor.EditAccess(HorizontalItems, VerticalItems, x, y, side, Flipped);
		}

		/// <summary>
		/// Every part looked up here is used later without a null check, so the template must
		/// supply each name with the expected type. Items are bound before the deferred columns are
		/// replayed, so the column callbacks can see whether the grids already have items; the
		/// accesses part is initialized before scrollbars are laid out.
		/// </summary>
		private void FindElements()
		{
			LockchartController = this;
			_PartSplitter = GetTemplateChild(nameoff(155000)) as LockchartSplitter;
			_PartVerticalDataGrid = GetTemplateChild(nameoff(155027)) as CustomRadGridView;
			_PartHorizontalDataGrid = GetTemplateChild(nameoff(155070)) as CustomRadGridView;
			_PartAccessesDataGrid = GetTemplateChild(nameoff(155117)) as LockchartAccesses;
			_PART_HORIZONTALSCROLLBAR = GetTemplateChild(nameoff(155160)) as ScrollBar;
			_PART_VERTICALSCROLLBAR = GetTemplateChild(nameoff(155209)) as ScrollBar;
			_PART_BOTTOM_RIGHT_CORNER = GetTemplateChild(nameoff(155254)) as Border;
			_PartHorizontalInfoLine = GetTemplateChild(nameoff(155303)) as LockchartInfoLine;
			_PartVerticalInfoLine = GetTemplateChild(nameoff(155350)) as LockchartInfoLine;
			_PartVerticalHeaderContainer = GetTemplateChild(nameoff(155393)) as Grid;
			_PartCorner = GetTemplateChild(nameoff(26620)) as Grid;
			_PART_HORIZONTALSCROLLBAR.PreviewMouseDown += _PART_HORIZONTALSCROLLBAR_PreviewMouseDown;
			_PART_HORIZONTALSCROLLBAR.PreviewMouseUp += _PART_HORIZONTALSCROLLBAR_PreviewMouseUp;
			_PART_HORIZONTALSCROLLBAR.Scroll += _PART_HORIZONTALSCROLLBAR_Scroll;

			_PART_VERTICALSCROLLBAR.PreviewMouseDown += _PART_VERTICALSCROLLBAR_PreviewMouseDown;
			_PART_VERTICALSCROLLBAR.PreviewMouseUp += _PART_VERTICALSCROLLBAR_PreviewMouseUp;
			_PART_VERTICALSCROLLBAR.Scroll += _PART_VERTICALSCROLLBAR_Scroll;

			_PartHorizontalDataGrid.RowHeight = RowHeight;
			_PartHorizontalDataGrid.FontSize = fontSize;
			_PartVerticalDataGrid.RowHeight = RowHeight;
			_PartVerticalDataGrid.FontSize = fontSize;
			MouseEvents();
			// Reapplies splitter sizes that were set before the splitter part existed.
			OnSplitterLeftChanged(SplitterLeft);
			OnSplitterTopChanged(SplitterTop);
			OnHorizontalItemsChangedCallback(HorizontalItems);
			OnVerticalItemsChangedCallback(VerticalItems);
			// Runs the columns callback only if columns were assigned before the template, when
			// the callback had only recorded the flag.
			if (_VerticalColumnsSetted)
			{
				OnVerticalColumnsChangedCallback(VerticalColumns);
			}

			if (_HorizontalColumnsSetted)
			{
				OnHorizontalColumnsChangedCallback(HorizontalColumns);
			}

			_PartAccessesDataGrid.Initialize(this, RowHeight, BorderWidth, separationWidth);
			ScrollBarEvents();
			UpdateScrollBars();
			_PartHorizontalInfoLine.Initialize(this, RowHeight, offsetSuperiorLine, BorderWidth, false);
			_PartVerticalInfoLine.Initialize(this, RowHeight, offsetSuperiorLine, BorderWidth, true);
		}

		/// <summary>
		/// Any step, page or thumb-track scroll clears the mouse-down block, so value changes from
		/// these are applied at once by OnHorizontalValueChanged.
		/// </summary>
		private void _PART_HORIZONTALSCROLLBAR_Scroll(object sender, ScrollEventArgs e)
		{
			switch (e.ScrollEventType)
			{
				case ScrollEventType.LargeDecrement:
				case ScrollEventType.LargeIncrement:
				case ScrollEventType.SmallDecrement:
				case ScrollEventType.SmallIncrement:
				case ScrollEventType.ThumbTrack:
					_Horizontal = false;
					break;
			}
		}

		/// <summary>
		/// Blocks OnHorizontalValueChanged from the moment the mouse goes down on the bar until a
		/// Scroll event or mouse-up.
		/// </summary>
		private void _PART_HORIZONTALSCROLLBAR_PreviewMouseDown(object sender, MouseButtonEventArgs e)
		{
			_Horizontal = true;
		}

		/// <summary>
		/// Applies the bar's current value once on release; the handler reads the value from the
		/// scrollbar itself, not from the arguments.
		/// </summary>
		private void _PART_HORIZONTALSCROLLBAR_PreviewMouseUp(object sender, MouseButtonEventArgs e)
		{
			_Horizontal = false;
			OnHorizontalValueChanged(_PART_HORIZONTALSCROLLBAR, new RoutedPropertyChangedEventArgs<double>(0, _PART_HORIZONTALSCROLLBAR.Value));
		}

		private void _PART_VERTICALSCROLLBAR_Scroll(object sender, ScrollEventArgs e)
		{
			switch (e.ScrollEventType)
			{
				case ScrollEventType.LargeDecrement:
				case ScrollEventType.LargeIncrement:
				case ScrollEventType.SmallDecrement:
				case ScrollEventType.SmallIncrement:
				case ScrollEventType.ThumbTrack:
					_Vertical = false;
					break;
			}
		}

		private void _PART_VERTICALSCROLLBAR_PreviewMouseDown(object sender, MouseButtonEventArgs e)
		{
			_Vertical = true;
		}

		private void _PART_VERTICALSCROLLBAR_PreviewMouseUp(object sender, MouseButtonEventArgs e)
		{
			_Vertical = false;
			OnVerticalValueChanged(_PART_VERTICALSCROLLBAR, new RoutedPropertyChangedEventArgs<double>(0, _PART_VERTICALSCROLLBAR.Value));
		}

		// SPLITTER

		private static void OnSplitterLeftChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
		{
			((Lockchart)obj).OnSplitterLeftChanged((double)e.NewValue);
		}

		private static void OnSplitterTopChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
		{
			((Lockchart)obj).OnSplitterTopChanged((double)e.NewValue);
		}

		/// <summary>
		/// Applies the stored value in pixels as the width of the splitter's items column; ignored
		/// until the splitter part exists.
		/// </summary>
		private void OnSplitterLeftChanged(double newValue)
		{
			if (_PartSplitter == null)
			{
				return;
			}

			_PartSplitter.ItemsColumn.Width = new GridLength(newValue);
		}

		/// <summary>
		/// Applies the stored value in pixels as the height of the splitter's items row; ignored
		/// until the splitter part exists.
		/// </summary>
		private void OnSplitterTopChanged(double newValue)
		{
			if (_PartSplitter == null)
			{
				return;
			}

			_PartSplitter.ItemsRow.Height = new GridLength(newValue);
		}

		/// <summary>
		/// Decides visibility, enabled state and length of both custom scrollbars from the item
		/// counts times RowHeight against the accesses size, then updates the thumbs and info
		/// lines. It returns during Flip. All three bar parts are hidden first and shown again as
		/// needed, so the visibility from before the call is read into locals beforehand.
		/// </summary>
		private void UpdateScrollBars()
		{
			if (_AfectingChangesToLockchart)
			{
				return;
			}

			bool verticalVisible = _PART_VERTICALSCROLLBAR.Visibility == Visibility.Visible;
			bool horizontalVisible = _PART_HORIZONTALSCROLLBAR.Visibility == Visibility.Visible;

			bool enableVerticalScroll = false;
			bool enableHorizontalScroll = false;
			bool dataGridHorizontalScroll = false;
			bool dataGridVerticalScroll = false;

			// Size of blackspace
			_PART_VERTICALSCROLLBAR.Visibility = Visibility.Hidden;
			_PART_HORIZONTALSCROLLBAR.Visibility = Visibility.Hidden;
			_PART_BOTTOM_RIGHT_CORNER.Visibility = Visibility.Hidden;

			// Have to compare to the real width and height of accesses
			// since the ITEMSSOURCE could be greater than that
			double realAccessesWidth = _PartAccessesDataGrid.ActualWidth;
			double realAccessesHeigth = _PartAccessesDataGrid.ActualHeight;

			// If items are changed, for example the items are modified measurement the visible width and height will be wrong
			// Which makes scrollbars not show when they have to be shown
			double totalVisibleHorizontalWidth = 0;
			if (HorizontalItems != null)
			{
				totalVisibleHorizontalWidth = RowHeight * HorizontalItems.Count;
				if (totalVisibleHorizontalWidth > realAccessesWidth)
				{
					enableHorizontalScroll = true;
				}
			}

			double totalVisibleVerticalHeight = 0;
			if (VerticalItems != null)
			{
				totalVisibleVerticalHeight = RowHeight * VerticalItems.Count;
				if (totalVisibleVerticalHeight > realAccessesHeigth)
				{
					enableVerticalScroll = true;
				}
			}

			// If one requires the other show
			if (!enableHorizontalScroll)
			{
				if (enableVerticalScroll)
				{
					// One bar takes room from the other: with 700 px of horizontal items in a 710
					// px wide area, no horizontal bar is needed alone, but once the vertical bar
					// shows, 700 > 710 - 17 turns it on.
					if (totalVisibleHorizontalWidth > (realAccessesWidth - _PART_BOTTOM_RIGHT_CORNER.ActualWidth))
					{
						enableHorizontalScroll = true;
					}
				}
			}

			if (!enableVerticalScroll)
			{
				if (enableHorizontalScroll)
				{
					if (totalVisibleVerticalHeight > (realAccessesHeigth - _PART_BOTTOM_RIGHT_CORNER.ActualHeight))
					{
						enableVerticalScroll = true;
					}
				}
			}

			// Vertical scroll
			if (!enableHorizontalScroll)
			{
				// When the custom horizontal bar is not needed but the vertical grid shows its own
				// horizontal scrollbar, a disabled custom horizontal bar is shown in its place;
				// the next block does the same for the vertical bar from the horizontal grid's own
				// scrollbar.
				if (CurrentVerticalScrollViewer != null)
				{
					if (CurrentVerticalScrollViewer.ComputedHorizontalScrollBarVisibility == Visibility.Visible)
					{
						dataGridHorizontalScroll = true;
					}
				}
			}

			if (!enableVerticalScroll)
			{
				if (CurrentHorizontalScrollViewer != null)
				{
					if (CurrentHorizontalScrollViewer.ComputedHorizontalScrollBarVisibility == Visibility.Visible)
					{
						dataGridVerticalScroll = true;
					}
				}
			}

			// While the custom vertical bar is needed, the horizontal grid's own horizontal
			// scrollbar is forced visible; otherwise only a forced Visible is set back to Auto, so
			// other settings are left alone. The next block does the same for the vertical grid
			// against the horizontal bar.
			if (CurrentHorizontalScrollViewer != null)
			{
				if (enableVerticalScroll)
				{
					if (CurrentHorizontalScrollViewer.HorizontalScrollBarVisibility != ScrollBarVisibility.Visible)
					{
						CurrentHorizontalScrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Visible;
					}
				}

				if (!enableVerticalScroll)
				{
					if (CurrentHorizontalScrollViewer.HorizontalScrollBarVisibility == ScrollBarVisibility.Visible)
					{
						CurrentHorizontalScrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
					}
				}
			}

			if (CurrentVerticalScrollViewer != null)
			{
				if (enableHorizontalScroll)
				{
					if (CurrentVerticalScrollViewer.HorizontalScrollBarVisibility != ScrollBarVisibility.Visible)
					{
						CurrentVerticalScrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Visible;
					}
				}

				if (!enableHorizontalScroll)
				{
					if (CurrentVerticalScrollViewer.HorizontalScrollBarVisibility == ScrollBarVisibility.Visible)
					{
						CurrentVerticalScrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
					}
				}
			}

			// The bar is sized to the full accesses width here and shortened below if the corner
			// is needed; a bar shown only because of a grid's own scrollbar is disabled.
			if (enableHorizontalScroll || dataGridHorizontalScroll)
			{
				_PART_HORIZONTALSCROLLBAR.Width = realAccessesWidth;
				_PART_HORIZONTALSCROLLBAR.Visibility = Visibility.Visible;
				_PART_HORIZONTALSCROLLBAR.Track.Visibility = Visibility.Visible;

				if (dataGridHorizontalScroll)
				{
					_PART_HORIZONTALSCROLLBAR.IsEnabled = false;
				}
				else
				{
					_PART_HORIZONTALSCROLLBAR.IsEnabled = true;
				}
			}

			if (enableVerticalScroll || dataGridVerticalScroll)
			{
				_PART_VERTICALSCROLLBAR.Height = realAccessesHeigth;
				_PART_VERTICALSCROLLBAR.Visibility = Visibility.Visible;
				_PART_VERTICALSCROLLBAR.Track.Visibility = Visibility.Visible;

				if (dataGridVerticalScroll)
				{
					_PART_VERTICALSCROLLBAR.IsEnabled = false;
				}
				else
				{
					_PART_VERTICALSCROLLBAR.IsEnabled = true;
				}
			}

			// A bar shown for a grid's own scrollbar counts as present for corner sizing and for
			// the info lines below.
			if (dataGridHorizontalScroll)
			{
				enableHorizontalScroll = true;
			}

			if (dataGridVerticalScroll)
			{
				enableVerticalScroll = true;
			}

			// With both bars shown, each is shortened by the corner's size and the corner fills
			// the gap.
			if (enableHorizontalScroll && enableVerticalScroll)
			{
				_PART_HORIZONTALSCROLLBAR.Width = realAccessesWidth - _PART_BOTTOM_RIGHT_CORNER.ActualWidth;
				_PART_VERTICALSCROLLBAR.Height = realAccessesHeigth - _PART_BOTTOM_RIGHT_CORNER.ActualHeight;
				_PART_BOTTOM_RIGHT_CORNER.Visibility = Visibility.Visible;
			}

			// If a bar that was visible before this call is gone now, the accesses area has gained
			// room and is repainted.
			bool dataGridRepaint = false;
			if (!enableVerticalScroll & verticalVisible)
			{
				dataGridRepaint = true;
			}

			if (!enableHorizontalScroll & horizontalVisible)
			{
				dataGridRepaint = true;
			}

			// Runs after visibility and enabled state are final, because both track methods read
			// them.
			AdjustHorizontalItemsTrack();
			AdjustVerticalItemsTrack();

			if (dataGridRepaint)
			{
				RepaintAccesses();
			}

			// Each info line learns the corner size and whether the crossing bar takes space at
			// its end.
			_PartHorizontalInfoLine.SetScrollBarSize(_PART_BOTTOM_RIGHT_CORNER.ActualWidth);
			_PartHorizontalInfoLine.ScrollBarVisible = enableVerticalScroll;
			_PartVerticalInfoLine.SetScrollBarSize(_PART_BOTTOM_RIGHT_CORNER.ActualHeight);
			_PartVerticalInfoLine.ScrollBarVisible = enableHorizontalScroll;
		}

		/// <summary>
		/// Sets the horizontal bar's range in items, so its value is the 1-based first visible
		/// column. With 50 items, 700 px and RowHeight 35, 20 fit: Minimum 1, Maximum 31 and thumb
		/// width max(700 * 20 / 50, 16) = 280. A disabled bar gets a zero-width thumb.
		/// </summary>
		private void AdjustHorizontalItemsTrack()
		{
			if (_PART_HORIZONTALSCROLLBAR.Visibility != Visibility.Visible)
			{
				return;
			}

			if (!_PART_HORIZONTALSCROLLBAR.IsEnabled)
			{
				_PART_HORIZONTALSCROLLBAR.Track.ViewportSize = double.NaN;
				_PART_HORIZONTALSCROLLBAR.Track.Thumb.Width = 0;
				return;
			}

			if (_PART_HORIZONTALSCROLLBAR.Track == null)
			{
				return;
			}

			if (VerticalItems == null)
			{
				return;
			}

			int items = HorizontalItems.Count;

			double width = _PartAccessesDataGrid.ActualWidth;
			if (_PART_VERTICALSCROLLBAR.Visibility == Visibility.Visible)
			{
				width -= _PART_VERTICALSCROLLBAR.ActualWidth;
			}

			double itemsVisible = Math.Floor(width / RowHeight);

			// LargeChange 1 makes a click on the track move one item, like the arrow buttons.
			_PART_HORIZONTALSCROLLBAR.Minimum = 1;
			_PART_HORIZONTALSCROLLBAR.Maximum = (items - itemsVisible) + 1;
			_PART_HORIZONTALSCROLLBAR.LargeChange = 1;

			// With ViewportSize NaN the track does not size the thumb itself, so the width set on
			// the next line holds.
			_PART_HORIZONTALSCROLLBAR.Track.ViewportSize = double.NaN;
			_PART_HORIZONTALSCROLLBAR.Track.Thumb.Width = Math.Max(width * (itemsVisible / items), MinScrollWidth);
		}

		/// <summary>
		/// Vertical counterpart of AdjustHorizontalItemsTrack. With 100 items, 583 px of height
		/// after a 17 px horizontal bar and RowHeight 35, 16 rows fit: Maximum 85, thumb height
		/// max(583 * 0.16, 16) = 93.28.
		/// </summary>
		private void AdjustVerticalItemsTrack()
		{
			if (_PART_VERTICALSCROLLBAR.Visibility != Visibility.Visible)
			{
				return;
			}

			if (!_PART_VERTICALSCROLLBAR.IsEnabled)
			{
				_PART_VERTICALSCROLLBAR.Track.ViewportSize = double.NaN;
				_PART_VERTICALSCROLLBAR.Track.Thumb.Height = 0;
				return;
			}

			if (_PART_VERTICALSCROLLBAR.Track == null)
			{
				return;
			}

			if (VerticalItems == null)
			{
				return;
			}

			int items = VerticalItems.Count;

			double height = _PartAccessesDataGrid.ActualHeight;
			if (_PART_HORIZONTALSCROLLBAR.Visibility == Visibility.Visible)
			{
				height -= _PART_HORIZONTALSCROLLBAR.ActualHeight;
			}

			double itemsVisible = Math.Floor(height / RowHeight);

			_PART_VERTICALSCROLLBAR.Minimum = 1;
			_PART_VERTICALSCROLLBAR.Maximum = (items - itemsVisible) + 1;
			_PART_VERTICALSCROLLBAR.LargeChange = 1;

			_PART_VERTICALSCROLLBAR.Track.ViewportSize = double.NaN;
			_PART_VERTICALSCROLLBAR.Track.Thumb.Height = Math.Max(height * (itemsVisible / items), MinScrollWidth);
		}

		/// <summary>
		/// Hooked after the accesses part is initialized, so value changes from the first layout
		/// pass find it ready.
		/// </summary>
		private void ScrollBarEvents()
		{
			_PART_HORIZONTALSCROLLBAR.ValueChanged += new RoutedPropertyChangedEventHandler<double>(OnHorizontalValueChanged);
			_PART_VERTICALSCROLLBAR.ValueChanged += new RoutedPropertyChangedEventHandler<double>(OnVerticalValueChanged);
		}

		/// <summary>
		/// Turns the bar value into hiddenColumns, tells the accesses part and info line, and
		/// scrolls the horizontal grid along its vertical offset to (hiddenColumns - 1) *
		/// RowHeight. An exception here, for instance while CurrentHorizontalScrollViewer is still
		/// null, is swallowed by the empty catch.
		/// </summary>
		private void OnHorizontalValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			if (_Horizontal)
			{
				return;
			}

			try
			{
				hiddenColumns = (int)_PART_HORIZONTALSCROLLBAR.Value;
				_PartAccessesDataGrid.FirstColumn = hiddenColumns;
				_PartHorizontalInfoLine.FirstItem = hiddenColumns;

				double scrollOffset = (hiddenColumns - 1) * RowHeight;
				// When the grid cannot scroll that far, the rest becomes a draw offset: at
				// RowHeight 35, hiddenColumns 30 asks for 1015 px; with ScrollableHeight 1000 the
				// grid stops at 1000 and the accesses and info line shift by 15 px.
				if (scrollOffset > CurrentHorizontalScrollViewer.ScrollableHeight)
				{
					_PartAccessesDataGrid.SetDrawHorizontalOffset(scrollOffset - CurrentHorizontalScrollViewer.ScrollableHeight);
					_PartHorizontalInfoLine.SetOffset(scrollOffset - CurrentHorizontalScrollViewer.ScrollableHeight);
					scrollOffset = CurrentHorizontalScrollViewer.ScrollableHeight;
				}
				else
				{
					_PartAccessesDataGrid.SetDrawHorizontalOffset(0);
					_PartHorizontalInfoLine.SetOffset(0);
				}

				CurrentHorizontalScrollViewer.ScrollToVerticalOffset(scrollOffset);
			}
			catch
			{
			}
		}

		/// <summary>
		/// Vertical counterpart of OnHorizontalValueChanged, scrolling the vertical grid and using
		/// the same overflow-to-draw-offset rule.
		/// </summary>
		private void OnVerticalValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			if (_Vertical)
			{
				return;
			}

			try
			{
				hiddenRows = (int)_PART_VERTICALSCROLLBAR.Value;
				// hiddenRows is 1-based, so a value of 0 (UpdateVerticalScroll writes hiddenRows -
				// 1) is treated as 1.
				if (hiddenRows == 0)
				{
					hiddenRows = 1;
				}

				_PartAccessesDataGrid.FirstRow = hiddenRows;
				_PartVerticalInfoLine.FirstItem = hiddenRows;

				double scrollOffset = (hiddenRows - 1) * RowHeight;
				if (scrollOffset > CurrentVerticalScrollViewer.ScrollableHeight)
				{
					_PartAccessesDataGrid.SetDrawVerticalOffset(scrollOffset - CurrentVerticalScrollViewer.ScrollableHeight);
					_PartVerticalInfoLine.SetOffset(scrollOffset - CurrentVerticalScrollViewer.ScrollableHeight);
					scrollOffset = CurrentVerticalScrollViewer.ScrollableHeight;
				}
				else
				{
					_PartAccessesDataGrid.SetDrawVerticalOffset(0);
					_PartVerticalInfoLine.SetOffset(0);
				}

				CurrentVerticalScrollViewer.ScrollToVerticalOffset(scrollOffset);
			}
			catch
			{
			}
		}

		/// <summary>
		/// Forwards the new model to OnVerticalColumnsChangedCallback.
		/// </summary>
		private static void OnVerticalColumnsChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
		{
			((Lockchart)obj).OnVerticalColumnsChangedCallback((ColumnsDataModel)e.NewValue);
		}

		/// <summary>
		/// Before the template only the flag is set. A null model is ignored. When the grid has no
		/// items yet, building is deferred: with no ItemsSource until DataLoaded, with an empty
		/// source until the first Items change; otherwise the columns are built at once.
		/// </summary>
		private void OnVerticalColumnsChangedCallback(ColumnsDataModel newValue)
		{
			if (_PartVerticalDataGrid == null)
			{
				_VerticalColumnsSetted = true;
				return;
			}

			if (newValue == null)
			{
				return;
			}

			// Removing before adding keeps exactly one Loaded handler however often the columns
			// change.
			_PartVerticalDataGrid.Loaded -= new RoutedEventHandler(_PART_VERTICALDATAGRID_Loaded);
			_PartVerticalDataGrid.Loaded += new RoutedEventHandler(_PART_VERTICALDATAGRID_Loaded);

			_VerticalDataGridColumnsLoaded = false;
			_VerticalColumnsInitLoaded = true;
			_VerticalColumnsWidthLoaded = true;

			if (_PartVerticalDataGrid.ItemsSource == null || _PartVerticalDataGrid.Items.Count == 0)
			{
				if (_PartVerticalDataGrid.ItemsSource == null)
				{
					_PartVerticalDataGrid.DataLoaded -= new EventHandler<EventArgs>(OnVerticalGridDataLoaded);
					_PartVerticalDataGrid.DataLoaded += new EventHandler<EventArgs>(OnVerticalGridDataLoaded);
				}
				else
				{
					_PartVerticalDataGrid.Items.CollectionChanged -= new NotifyCollectionChangedEventHandler(VerticalItemsCollectionChanged);
					_PartVerticalDataGrid.Items.CollectionChanged += new NotifyCollectionChangedEventHandler(VerticalItemsCollectionChanged);
					_VerticalDataGridItemsLoaded = true;
				}

				// Width application stays off until the deferred build runs; the DataLoaded and
				// collection-change handlers set both flags again.
				_VerticalColumnsInitLoaded = false;
				_VerticalColumnsWidthLoaded = false;
				return;
			}

			SetupFieldsAffected(_PartVerticalDataGrid, newValue, true);
		}

		/// <summary>
		/// Finds the scroll viewer inside the grid, which must exist because it is used right away,
		/// and hooks its layout and scroll events with remove-then-add so repeated Loaded events do
		/// not stack handlers. Pending model widths are applied here.
		/// </summary>
		private void _PART_VERTICALDATAGRID_Loaded(object sender, RoutedEventArgs e)
		{
			CurrentVerticalScrollViewer = _PartVerticalDataGrid.ChildrenOfType<GridViewScrollViewer>().FirstOrDefault();
			CurrentVerticalScrollViewer.LayoutUpdated -= new EventHandler(_VerticalScrollViewer_LayoutUpdated);
			CurrentVerticalScrollViewer.LayoutUpdated += new EventHandler(_VerticalScrollViewer_LayoutUpdated);
			if (_VerticalColumnsWidthLoaded)
			{
				SetupColumnsWidth(_PartVerticalDataGrid, VerticalColumns);
			}

			IsLoadedVerticalScrollViewer = true;
			CurrentVerticalScrollViewer.ScrollChanged -= new ScrollChangedEventHandler(_VerticalScrollViewer_ScrollChanged);
			CurrentVerticalScrollViewer.ScrollChanged += new ScrollChangedEventHandler(_VerticalScrollViewer_ScrollChanged);
		}

		/// <summary>
		/// Keeps hiddenRows in step when the grid scrolls by itself. The pixel offset becomes a
		/// 1-based row, rounding partial rows up: at RowHeight 35, offset 70 gives 3 and offset 80
		/// gives 4. An offset that already matches hiddenRows changes nothing, which stops the loop
		/// with OnVerticalValueChanged.
		/// </summary>
		private void _VerticalScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
		{
			int newValueWithTop = (hiddenRows - 1) * RowHeight;
			if (e.VerticalOffset != newValueWithTop)
			{
				newValueWithTop = (int)(e.VerticalOffset / RowHeight) + 1;
				if (e.VerticalOffset % RowHeight != 0)
				{
					newValueWithTop++;
				}

				hiddenRows = newValueWithTop;
				_PART_VERTICALSCROLLBAR.Value = hiddenRows;
				RepaintAccesses();
				RepaintVerticalInfoLine();
				OnVerticalValueChanged(this, null);
			}

			UpdateScrollBars();
		}

		/// <summary>
		/// UpdateScrollBars runs only when the grid's own horizontal scrollbar switches between
		/// shown and hidden, tracked in _PartVerticalDataGridScrollBar.
		/// </summary>
		private void _VerticalScrollViewer_LayoutUpdated(object sender, EventArgs e)
		{
			// If both are visible this code below will loop, in any case it is unnecessary since one requires the other to be repainted anyways
			if (CurrentVerticalScrollViewer.ComputedHorizontalScrollBarVisibility == Visibility.Visible)
			{
				if (_PartVerticalDataGridScrollBar)
				{
					return;
				}

				_PartVerticalDataGridScrollBar = true;
			}
			else
			{
				if (!_PartVerticalDataGridScrollBar)
				{
					return;
				}

				_PartVerticalDataGridScrollBar = false;
			}

			UpdateScrollBars();
		}

		/// <summary>
		/// Applies model widths once per rebuild, after the scroll viewer, all columns and the data
		/// are ready. The first column to pass unhooks itself and clears the init flag, so other
		/// columns still hooked return early; SetupColumnsWidth sets every column at once anyway.
		/// </summary>
		private void VerticalColumn_Loaded(object sender, RoutedEventArgs e)
		{
			if (!IsLoadedVerticalScrollViewer)
			{
				return;
			}

			if (!_VerticalDataGridColumnsLoaded)
			{
				return;
			}

			if (!_VerticalColumnsInitLoaded)
			{
				return;
			}

			if (!_VerticalColumnsWidthLoaded)
			{
				return;
			}

			(sender as GridViewDataColumn).Loaded -= new RoutedEventHandler(VerticalColumn_Loaded);
			CustomRadGridView grid = (sender as GridViewDataColumn).DataControl as CustomRadGridView;
			ColumnsDataModel column = VerticalColumns;
			SetupColumnsWidth(grid, column);
			_VerticalColumnsInitLoaded = false;
		}

		/// <summary>
		/// Forwards the new model to OnHorizontalColumnsChangedCallback.
		/// </summary>
		private static void OnHorizontalColumnsChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
		{
			((Lockchart)obj).OnHorizontalColumnsChangedCallback((ColumnsDataModel)e.NewValue);
		}

		/// <summary>
		/// Horizontal counterpart of OnVerticalColumnsChangedCallback, with the same deferral when
		/// the grid has no items and HorizontalItemsCollectionChanged hooked to the grid's Items.
		/// </summary>
		private void OnHorizontalColumnsChangedCallback(ColumnsDataModel newValue)
		{
			if (_PartHorizontalDataGrid == null)
			{
				_HorizontalColumnsSetted = true;
				return;
			}

			if (newValue == null)
			{
				return;
			}

			_PartHorizontalDataGrid.Loaded -= new RoutedEventHandler(_PART_HORIZONTALDATAGRID_Loaded);
			_PartHorizontalDataGrid.Loaded += new RoutedEventHandler(_PART_HORIZONTALDATAGRID_Loaded);

			_HorizontalDataGridColumnsLoaded = false;
			_HorizontalColumnsInitLoaded = true;
			_HorizontalColumnsWidthLoaded = true;

			if (_PartHorizontalDataGrid.ItemsSource == null || _PartHorizontalDataGrid.Items.Count == 0)
			{
				if (_PartHorizontalDataGrid.ItemsSource == null)
				{
					_PartHorizontalDataGrid.DataLoaded -= new EventHandler<EventArgs>(OnHorizontalGridDataLoaded);
					_PartHorizontalDataGrid.DataLoaded += new EventHandler<EventArgs>(OnHorizontalGridDataLoaded);
				}
				else
				{
					_PartHorizontalDataGrid.Items.CollectionChanged -= new NotifyCollectionChangedEventHandler(HorizontalItemsCollectionChanged);
					_PartHorizontalDataGrid.Items.CollectionChanged += new NotifyCollectionChangedEventHandler(HorizontalItemsCollectionChanged);
					_HorizontalDataGridItemsLoaded = true;
				}

				_HorizontalColumnsInitLoaded = false;
				_HorizontalColumnsWidthLoaded = false;
				return;
			}

			SetupFieldsAffected(_PartHorizontalDataGrid, newValue, false);
		}

		/// <summary>
		/// Horizontal counterpart of the vertical grid's Loaded handler.
		/// </summary>
		private void _PART_HORIZONTALDATAGRID_Loaded(object sender, RoutedEventArgs e)
		{
			CurrentHorizontalScrollViewer = _PartHorizontalDataGrid.ChildrenOfType<GridViewScrollViewer>().FirstOrDefault();
			CurrentHorizontalScrollViewer.LayoutUpdated -= new EventHandler(_HorizontalScrollViewer_LayoutUpdated);
			CurrentHorizontalScrollViewer.LayoutUpdated += new EventHandler(_HorizontalScrollViewer_LayoutUpdated);
			if (_HorizontalColumnsWidthLoaded)
			{
				SetupColumnsWidth(_PartHorizontalDataGrid, HorizontalColumns);
			}

			IsLoadedHorizontalScrollViewer = true;
			CurrentHorizontalScrollViewer.ScrollChanged -= new ScrollChangedEventHandler(_HorizontalScrollViewer_ScrollChanged);
			CurrentHorizontalScrollViewer.ScrollChanged += new ScrollChangedEventHandler(_HorizontalScrollViewer_ScrollChanged);
		}

		/// <summary>
		/// Horizontal counterpart of _VerticalScrollViewer_ScrollChanged; the horizontal grid is
		/// also read through its vertical offset, matching OnHorizontalValueChanged.
		/// </summary>
		private void _HorizontalScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
		{
			int newValueWithTop = (hiddenColumns - 1) * RowHeight;
			if (e.VerticalOffset != newValueWithTop)
			{
				newValueWithTop = (int)(e.VerticalOffset / RowHeight) + 1;
				if (e.VerticalOffset % RowHeight != 0)
				{
					newValueWithTop++;
				}

				hiddenColumns = newValueWithTop;
				_PART_HORIZONTALSCROLLBAR.Value = hiddenColumns;
				RepaintAccesses();
				RepaintHorizontalInfoLine();
				OnHorizontalValueChanged(this, null);
			}

			UpdateScrollBars();
		}

		/// <summary>
		/// Calls UpdateScrollBars only when the horizontal grid's own horizontal scrollbar switches
		/// between shown and hidden.
		/// </summary>
		private void _HorizontalScrollViewer_LayoutUpdated(object sender, EventArgs e)
		{
			// If both are visible this code below will loop, in any case it is unnecessary since one requires the other to be repainted anyways
			if (CurrentHorizontalScrollViewer.ComputedHorizontalScrollBarVisibility == Visibility.Visible)
			{
				if (_PartHorizontalDataGridScrollBar)
				{
					return;
				}

				_PartHorizontalDataGridScrollBar = true;
			}
			else
			{
				if (!_PartHorizontalDataGridScrollBar)
				{
					return;
				}

				_PartHorizontalDataGridScrollBar = false;
			}

			UpdateScrollBars();
		}

		/// <summary>
		/// Horizontal counterpart of VerticalColumn_Loaded.
		/// </summary>
		private void HorizontalColumn_Loaded(object sender, RoutedEventArgs e)
		{
			if (!IsLoadedHorizontalScrollViewer)
			{
				return;
			}

			if (!_HorizontalDataGridColumnsLoaded)
			{
				return;
			}

			if (!_HorizontalColumnsInitLoaded)
			{
				return;
			}

			if (!_HorizontalColumnsWidthLoaded)
			{
				return;
			}

			(sender as GridViewDataColumn).Loaded -= new RoutedEventHandler(HorizontalColumn_Loaded);
			CustomRadGridView grid = (sender as GridViewDataColumn).DataControl as CustomRadGridView;
			ColumnsDataModel column = HorizontalColumns;
			SetupColumnsWidth(grid, column);
			_HorizontalColumnsInitLoaded = false;
		}

		/// <summary>
		/// Maps each grid column to a model field by display position, which is 1-based in the
		/// model: display index 0 reads field 1. A field with AutoWidth 0 first records the
		/// column's measured width; then the column takes the model's Width.
		/// </summary>
		private static void SetupColumnsWidth(CustomRadGridView grid, ColumnsDataModel fields)
		{
			if (fields == null)
			{
				return;
			}

			int numCols = grid.Columns.Count;
			for (int i = 0; i < numCols; i++)
			{
				if (fields.GetFieldInfo(grid.Columns[i].DisplayIndex + 1) != null)
				{
					if (fields.GetFieldInfo(grid.Columns[i].DisplayIndex + 1).AutoWidth == 0)
					{
						fields.GetFieldInfo(grid.Columns[i].DisplayIndex + 1).AutoWidth = grid.Columns[i].ActualWidth;
					}

					grid.Columns[i].Width = new GridViewLength(fields.GetFieldInfo(grid.Columns[i].DisplayIndex + 1).Width);
				}
			}
		}

		/// <summary>
		/// Rebuilds every column from the model in field order 1 to N. The loaded flag is set just
		/// before the last field, so after a new model, where the flag was reset, only the last
		/// column gets a Loaded handler. With zero fields no columns are added and the flag is
		/// untouched.
		/// </summary>
		private void SetupFieldsAffected(CustomRadGridView dataGrid, ColumnsDataModel fields, bool vertical)
		{
			dataGrid.Columns.Clear();
			int numCols = fields.GetNumFields();
			for (int i = 1; i <= numCols; i++)
			{
				if (i == numCols)
				{
					if (vertical)
					{
						_VerticalDataGridColumnsLoaded = true;
					}
					else
					{
						_HorizontalDataGridColumnsLoaded = true;
					}
				}

				GridViewDataColumn newColumn =
												CreateColumn(
															fields.GetFieldInfo(i),
															fields.FieldsAfected,
															dataGrid);
				if (vertical)
				{
					// Header style comes from an application resource and must be present, or the
					// style is null.
					newColumn.HeaderCellStyle = Application.Current.FindResource(nameoff(155416)) as Style;
				}
				else
				{
					newColumn.HeaderCellStyle = Application.Current.FindResource(nameoff(155497)) as Style;
				}

				dataGrid.Columns.Add(newColumn);

				if (vertical)
				{
					if (_VerticalDataGridColumnsLoaded && _VerticalColumnsInitLoaded)
					{
						newColumn.Loaded += new RoutedEventHandler(VerticalColumn_Loaded);
					}
				}
				else
				{
					if (_HorizontalDataGridColumnsLoaded && _HorizontalColumnsInitLoaded)
					{
						newColumn.Loaded += new RoutedEventHandler(HorizontalColumn_Loaded);
					}
				}
			}

			// Resetting IsReordering here lets the next column drag be handled again.
			dataGrid.FrozenColumnCount = 0;
			fields.IsReordering = false;
		}

		/// <summary>
		/// A null field yields a blank column. A width is set only once AutoWidth is non-zero, that
		/// is after SetupColumnsWidth has recorded a measured width. The field's value is kept as
		/// an int in Tag, and any converter is created fresh per column.
		/// </summary>
		private static GridViewDataColumn CreateColumn(ColumnsInformation fieldInfo, Dictionary<PropertyInfo, ObservableCollection<string>> fieldsAffected, CustomRadGridView grid)
		{
			GridViewDataColumn gridCol;
			if (fieldInfo != null)
			{
				gridCol = new GridViewDataColumn();
			}
			else
			{
				return new GridViewDataColumn();
			}

			gridCol.Header = fieldInfo.Name;
			gridCol.DataMemberBinding = new Binding(fieldInfo.BindingPath);
			gridCol.IsReorderable = fieldInfo.IsReorderable;
			gridCol.IsResizable = fieldInfo.IsResizable;
			gridCol.IsFilterable = false;
			gridCol.IsSortable = false;
			gridCol.MinWidth = ColumnsMinWidth.MinWidth;
			if (fieldInfo.AutoWidth != 0)
			{
				gridCol.Width = new GridViewLength(fieldInfo.Width);
			}

			gridCol.Tag = (int)fieldInfo.Field;
			gridCol.IsReadOnly = true;
			gridCol.CellStyleSelector = new LockchartCellStyleSelector(fieldInfo);
			if (fieldInfo.ValueConverterType != null)
			{
				gridCol.DataMemberBinding.Converter = CreateConverter(fieldInfo.ValueConverterType);
			}

			gridCol.CellTemplateSelector = new ColumnTemplateSelector(fieldsAffected);
			return gridCol;
		}

		/// <summary>
		/// The type needs a public parameterless constructor and must implement IValueConverter, or
		/// the creation or the cast throws.
		/// </summary>
		private static IValueConverter CreateConverter(Type t)
		{
			return (IValueConverter)Activator.CreateInstance(t);
		}

		/// <summary>
		/// Measures the header and every item's displayed text with a font loaded from a file, at
		/// the size of an application resource, and returns the widest. Values come from the direct
		/// property, from the converter applied to the whole item when the path is empty, or for a
		/// path such as Owner.Name from the first two segments only.
		/// </summary>
		private static float CalcMaxTextWidth(RadGridView dataGrid, ColumnsInformation fieldInfo, Telerik.Windows.Controls.GridViewColumn column)
		{
			StringMeasurer measurer = new StringMeasurer();

			// Get the FontSize of the DataGrid
			double fontSizeObj = (double)Application.Current.FindResource("fontSmall");
			PrivateFontCollection fonts = new PrivateFontCollection();
			fonts.AddFontFile("fonts/consola.ttf");
			System.Drawing.Font font = new System.Drawing.Font(fonts.Families[0], (float)fontSizeObj, System.Drawing.GraphicsUnit.Pixel);

			// Get the ListCollectionView from the grid's ItemsSource
			System.Windows.Data.ListCollectionView items = (System.Windows.Data.ListCollectionView)System.Windows.Data.CollectionViewSource.GetDefaultView(dataGrid.ItemsSource);

			// Drawing measurements need the grid to be hosted in a window, since the handle comes
			// from its HwndSource.
			System.Drawing.Graphics graphics = System.Drawing.Graphics.FromHwnd(((HwndSource)PresentationSource.FromVisual(dataGrid)).Handle);

			float maxTextWidth = measurer.MeasureString(graphics, column.Header.ToString(), font, 20);

			IValueConverter converter = null;
			if (fieldInfo.ValueConverterType != null)
			{
				converter = CreateConverter(fieldInfo.ValueConverterType);
			}

			foreach (object item in items)
			{
				PropertyInfo prop = item.GetType().GetProperty(fieldInfo.BindingPath);
				if (prop != null)
				{
					object value = prop.GetValue(item);

					if (fieldInfo.ValueConverterType != null)
					{
						string text = (string)converter.Convert(value, typeof(string), null, System.Globalization.CultureInfo.CurrentCulture);
						float measuredWidth = measurer.MeasureString(graphics, text, font, 10);
						maxTextWidth = Math.Max(maxTextWidth, measuredWidth);
					}
					else
					{
						if (value is string)
						{
							string text = (string)value;
							float measuredWidth = measurer.MeasureString(graphics, text, font, 10);
							maxTextWidth = Math.Max(maxTextWidth, measuredWidth);
						}
					}
				}
				else
				{
					if (string.IsNullOrEmpty(fieldInfo.BindingPath))
					{
						if (fieldInfo.ValueConverterType != null)
						{
							string text = (string)converter.Convert(item, typeof(string), null, System.Globalization.CultureInfo.CurrentCulture);
							float measuredWidth = measurer.MeasureString(graphics, text, font, 10);
							maxTextWidth = Math.Max(maxTextWidth, measuredWidth);
						}
					}
					else
					{
						string bindingPath = fieldInfo.BindingPath;
						if (bindingPath.Contains("."))
						{
							bindingPath = bindingPath.Split('.')[0];
						}

						prop = item.GetType().GetProperty(bindingPath);
						// Only unsealed property types are searched for the second segment; for
						// sealed types such as string the item adds nothing.
						if (!prop.PropertyType.IsSealed)
						{
							prop = prop.PropertyType.GetProperty(fieldInfo.BindingPath.Split('.')[1]);
							if (prop.DeclaringType == item.GetType())
							{
								object value = prop.GetValue(item);
								if (value is string)
								{
									string text = (string)value;
									float measuredWidth = measurer.MeasureString(graphics, text, font, 10);
									maxTextWidth = Math.Max(maxTextWidth, measuredWidth);
								}
							}
							else
							{
								// When the second segment's property is declared elsewhere, the
								// first item property of exactly that declaring type supplies the
								// object, and the search stops there.
								PropertyInfo[] props = item.GetType().GetProperties();
								for (int i = 0; i < props.Length; i++)
								{
									if (props[i].PropertyType == prop.DeclaringType)
									{
										object obj = item.GetType().GetProperty(props[i].Name).GetValue(item);
										obj = prop.GetValue(obj);
										string text = "";
										if (fieldInfo.ValueConverterType != null)
										{
											text = (string)converter.Convert(obj, typeof(string), null, System.Globalization.CultureInfo.CurrentCulture);
										}
										else if (obj is string)
										{
											text = (string)obj;
										}

										float measuredWidth = measurer.MeasureString(graphics, text, font, 10);
										maxTextWidth = Math.Max(maxTextWidth, measuredWidth);
										break;
									}
								}
							}
						}
					}
				}
			}

			return maxTextWidth;
		}

		// MOUSE EVENTS

		private bool KeyboardOutput(System.Windows.Input.Key key)
		{
			// Returns true for the keys it handles so LockchartPreviewKeyDown marks them handled:
			// Space, A and B edit the selected cell, arrows move.
			switch (key)
			{
				case System.Windows.Input.Key.Space:
				case System.Windows.Input.Key.A:
				case System.Windows.Input.Key.B:
					KeyboardSelectOutput(key);
					return true;
				case System.Windows.Input.Key.Right:
				case System.Windows.Input.Key.Left:
				case System.Windows.Input.Key.Up:
				case System.Windows.Input.Key.Down:
					KeyboardMovement(key);
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Shift plus an arrow, with range selection on, moves the range end and keeps the anchor;
		/// a plain arrow moves the selected item and collapses the range. Either way the bar moves
		/// one step when the item crosses the visible edge. Shift at the list's edge falls through
		/// to the plain check, which needs no modifiers, so nothing happens.
		/// </summary>
		private void KeyboardMovement(System.Windows.Input.Key key)
		{
			switch (key)
			{
				case System.Windows.Input.Key.Right:
					{
						if (MultipleSelectionEnabled)
						{
							if (Keyboard.Modifiers == ModifierKeys.Shift)
							{
								if (LastHorizontalItemXPos < HorizontalItems.Count - 1)
								{
									LastHorizontalItemXPos++;
									// The inverted flag is cleared only once the end passes the
									// anchor, the index of SelectedHorizontalItem.
									if (LastHorizontalItemXPos > HorizontalItems.IndexOf(SelectedHorizontalItem))
									{
										HorizontalInvertedSelection = false;
									}

									RedrawAccesses();
									RepaintInfoLines();
									double widthToWork = _PartAccessesDataGrid.ActualWidth;
									if (_PART_VERTICALSCROLLBAR.Visibility == Visibility.Visible)
									{
										widthToWork -= _PART_VERTICALSCROLLBAR.ActualWidth;
									}

									double itemsVisible = Math.Floor(widthToWork / RowHeight);
									// Visible 0-based indexes run from hiddenColumns - 1 for
									// itemsVisible items: with hiddenColumns 1 and 20 visible,
									// index 19 stays (20 >= 21 fails) and index 20 scrolls by one.
									if (LastHorizontalItemXPos + 1 >= this.hiddenColumns + itemsVisible)
									{
										_PART_HORIZONTALSCROLLBAR.Value++;
									}

									break;
								}
							}
						}

						if (Keyboard.Modifiers == ModifierKeys.None)
						{
							int index = HorizontalItems.IndexOf(SelectedHorizontalItem);
							if (index == -1)
							{
								break;
							}

							index++;
							if (index >= HorizontalItems.Count)
							{
								break;
							}

							SelectedHorizontalItem = HorizontalItems[index];
							ClearSelection();
							double widthToWork = _PartAccessesDataGrid.ActualWidth;
							if (_PART_VERTICALSCROLLBAR.Visibility == Visibility.Visible)
							{
								widthToWork -= _PART_VERTICALSCROLLBAR.ActualWidth;
							}

							double itemsVisible = Math.Floor(widthToWork / RowHeight);
							if (index + 1 >= this.hiddenColumns + itemsVisible)
							{
								_PART_HORIZONTALSCROLLBAR.Value++;
							}
						}

						break;
					}

				case System.Windows.Input.Key.Left:
					{
						if (MultipleSelectionEnabled)
						{
							if (Keyboard.Modifiers == ModifierKeys.Shift)
							{
								if (LastHorizontalItemXPos > 0)
								{
									LastHorizontalItemXPos--;
									if (LastHorizontalItemXPos < HorizontalItems.IndexOf(SelectedHorizontalItem))
									{
										HorizontalInvertedSelection = true;
									}

									RedrawAccesses();
									RepaintInfoLines();
									// Scrolls back when the end moves before the first visible
									// item: with hiddenColumns 5 the first visible index is 4, and
									// moving to 3 gives 4 < 5.
									if (LastHorizontalItemXPos + 1 < this.hiddenColumns)
									{
										_PART_HORIZONTALSCROLLBAR.Value--;
									}

									break;
								}
							}
						}

						if (Keyboard.Modifiers == ModifierKeys.None)
						{
							int index = HorizontalItems.IndexOf(SelectedHorizontalItem);
							if (index == -1)
							{
								break;
							}

							index--;
							if (index < 0)
							{
								break;
							}

							SelectedHorizontalItem = HorizontalItems[index];
							ClearSelection();
							if (index + 1 < this.hiddenColumns)
							{
								_PART_HORIZONTALSCROLLBAR.Value--;
							}
						}

						break;
					}

				case System.Windows.Input.Key.Up:
					{
						if (MultipleSelectionEnabled)
						{
							if (Keyboard.Modifiers == ModifierKeys.Shift)
							{
								if (LastVerticalItemYPos > 0)
								{
									LastVerticalItemYPos--;
									if (LastVerticalItemYPos < VerticalItems.IndexOf(SelectedVerticalItem))
									{
										VerticalInvertedSelection = true;
									}

									RedrawAccesses();
									RepaintInfoLines();
									if (LastVerticalItemYPos + 1 < this.hiddenRows)
									{
										_PART_VERTICALSCROLLBAR.Value--;
									}

									break;
								}
							}
						}

						if (Keyboard.Modifiers == ModifierKeys.None)
						{
							int index = VerticalItems.IndexOf(SelectedVerticalItem);
							if (index == -1)
							{
								break;
							}

							index--;
							if (index < 0)
							{
								break;
							}

							SelectedVerticalItem = VerticalItems[index];
							ClearSelection();
							if (index + 1 < this.hiddenRows)
							{
								_PART_VERTICALSCROLLBAR.Value--;
							}
						}

						break;
					}

				case System.Windows.Input.Key.Down:
					{
						if (MultipleSelectionEnabled)
						{
							if (Keyboard.Modifiers == ModifierKeys.Shift)
							{
								if (LastVerticalItemYPos < VerticalItems.Count - 1)
								{
									LastVerticalItemYPos++;
									if (LastVerticalItemYPos > VerticalItems.IndexOf(SelectedVerticalItem))
									{
										VerticalInvertedSelection = false;
									}

									RedrawAccesses();
									RepaintInfoLines();
									double heightToWork = _PartAccessesDataGrid.ActualHeight;
									if (_PART_HORIZONTALSCROLLBAR.Visibility == Visibility.Visible)
									{
										heightToWork -= _PART_HORIZONTALSCROLLBAR.ActualHeight;
									}

									double itemsVisible = Math.Floor(heightToWork / RowHeight);
									if (LastVerticalItemYPos + 1 >= this.hiddenRows + itemsVisible)
									{
										_PART_VERTICALSCROLLBAR.Value++;
									}

									break;
								}
							}
						}

						if (Keyboard.Modifiers == ModifierKeys.None)
						{
							int index = VerticalItems.IndexOf(SelectedVerticalItem);
							if (index == -1)
							{
								break;
							}

							index++;
							if (index >= VerticalItems.Count)
							{
								break;
							}

							SelectedVerticalItem = VerticalItems[index];
							ClearSelection();
							double heightToWork = _PartAccessesDataGrid.ActualHeight;
							if (_PART_HORIZONTALSCROLLBAR.Visibility == Visibility.Visible)
							{
								heightToWork -= _PART_HORIZONTALSCROLLBAR.ActualHeight;
							}

							double itemsVisible = Math.Floor(heightToWork / RowHeight);
							if (index + 1 >= this.hiddenRows + itemsVisible)
							{
								_PART_VERTICALSCROLLBAR.Value++;
							}
						}

						break;
					}
			}
		}

		/// <summary>
		/// Edits the selected cell only while it is on screen. The range check gains one item at
		/// the near edge when a draw offset is in effect, since a partial cell is drawn there: with
		/// hiddenColumns 10, index 8 is skipped without an offset (9 &lt; 10) and accepted with one
		/// (10 &lt; 10 fails).
		/// </summary>
		private void KeyboardSelectOutput(System.Windows.Input.Key key)
		{
			int indexHor = HorizontalItems.IndexOf(SelectedHorizontalItem);
			int indexVer = VerticalItems.IndexOf(SelectedVerticalItem);
			if (indexHor == -1)
			{
				return;
			}

			if (indexVer == -1)
			{
				return;
			}

			double widthToWork = _PartAccessesDataGrid.ActualWidth;
			if (_PART_VERTICALSCROLLBAR.Visibility == Visibility.Visible)
			{
				widthToWork -= _PART_VERTICALSCROLLBAR.ActualWidth;
			}

			double itemsVisible = Math.Floor(widthToWork / RowHeight);
			int checkOffset = 0;
			if (_PartAccessesDataGrid.DrawHorizontalOffset != 0)
			{
				checkOffset = 1;
			}

			if (indexHor + 1 + checkOffset < this.hiddenColumns || indexHor >= this.hiddenColumns + itemsVisible)
			{
				return;
			}

			double heightToWork = _PartAccessesDataGrid.ActualHeight;
			if (_PART_HORIZONTALSCROLLBAR.Visibility == Visibility.Visible)
			{
				heightToWork -= _PART_HORIZONTALSCROLLBAR.ActualHeight;
			}

			itemsVisible = Math.Floor(heightToWork / RowHeight);
			checkOffset = 0;
			if (_PartAccessesDataGrid.DrawVerticalOffset != 0)
			{
				checkOffset = 1;
			}

			if (indexVer + 1 + checkOffset < this.hiddenRows || indexVer >= this.hiddenRows + itemsVisible)
			{
				return;
			}

			// Stays None only for keys other than the three below, which KeyboardOutput never
			// passes here.
			LockchartAccessSide eli = LockchartAccessSide.None;

			switch (key)
			{
				case System.Windows.Input.Key.Space:
					eli = LockchartAccessSide.Both;
					break;
				case System.Windows.Input.Key.A:
					eli = LockchartAccessSide.A;
					break;
				case System.Windows.Input.Key.B:
					eli = LockchartAccessSide.B;
					break;
			}

			// The editor receives 1-based cell coordinates.
			if (EditingAccessResult(indexHor + 1, indexVer + 1, eli))
			{
				RepaintAccesses();
				RepaintInfoLines();
			}
		}

		/// <summary>
		/// Clicks on the splitter, headers, corner, info lines and accesses hand focus to the
		/// control, so arrow and edit keys reach LockchartPreviewKeyDown.
		/// </summary>
		private void MouseEvents()
		{
			_PartSplitter.Moved += new LockchartSplitter.LockchartSplitterMovedEventHandler(PartSplitter_Moved);
			_PartSplitter.Moving += new LockchartSplitter.LockchartSplitterMovingEventHandler(PartSplitter_Moving);
			_PartSplitter.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(OnGiveFocusToLockchartAccesses);
			_PartVerticalHeaderContainer.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(OnGiveFocusToLockchartAccesses);
			_PartCorner.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(OnGiveFocusToLockchartAccesses);
			_PartHorizontalInfoLine.PreviewMouseDown += new MouseButtonEventHandler(OnGiveFocusToLockchartAccesses);
			_PartHorizontalInfoLine.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(_PART_HORIZONTALINFOLINE_PreviewMouseLeftButtonDown);
			_PartVerticalInfoLine.PreviewMouseDown += new MouseButtonEventHandler(OnGiveFocusToLockchartAccesses);
			_PartVerticalInfoLine.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(_PART_VERTICALINFOLINE_PreviewMouseLeftButtonDown);

			// DATA GRID
			_PartVerticalDataGrid.PreviewMouseWheel += new System.Windows.Input.MouseWheelEventHandler(VerticalMouseWheel);
			_PartVerticalDataGrid.ColumnWidthChanged += new EventHandler<Telerik.Windows.Controls.ColumnWidthChangedEventArgs>(OnVerticalColumnWidthChanged);
			_PartVerticalDataGrid.ColumnReordering += new EventHandler<Telerik.Windows.Controls.ColumnReorderingEventArgs>(OnVerticalColumnsReordering);
			_PartVerticalDataGrid.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(OnHorizontalVerticalDataGridMouseClick);
			_PartVerticalDataGrid.GotFocus += new RoutedEventHandler(_PART_DATAGRID_GotFocus);

			_PartHorizontalDataGrid.PreviewMouseWheel += new System.Windows.Input.MouseWheelEventHandler(HorizontalMouseWheel);
			_PartHorizontalDataGrid.ColumnWidthChanged += new EventHandler<Telerik.Windows.Controls.ColumnWidthChangedEventArgs>(OnHorizontalColumnWidthChanged);
			_PartHorizontalDataGrid.ColumnReordering += new EventHandler<Telerik.Windows.Controls.ColumnReorderingEventArgs>(OnHorizontalColumnsReordering);
			_PartHorizontalDataGrid.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(OnHorizontalVerticalDataGridMouseClick);
			_PartHorizontalDataGrid.GotFocus += new RoutedEventHandler(_PART_DATAGRID_GotFocus);

			// ACCESSES DATA GRID
			_PartAccessesDataGrid.MouseWheel += new System.Windows.Input.MouseWheelEventHandler(AccessesMouseWheel);
			_PartAccessesDataGrid.PreviewMouseDown += new MouseButtonEventHandler(OnGiveFocusToLockchartAccesses);
			_PartAccessesDataGrid.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(_PART_ACCESSESDATAGRID_PreviewMouseLeftButtonDown);
			_PartAccessesDataGrid.MouseMove += new MouseEventHandler(_PART_ACCESSESDATAGRID_MouseMove);

			// KEYBOARD HANDLING
			PreviewKeyDown += new System.Windows.Input.KeyEventHandler(LockchartPreviewKeyDown);
		}

		/// <summary>
		/// The item grids never keep focus: it is moved to the control and the range collapses onto
		/// the selected items.
		/// </summary>
		private void _PART_DATAGRID_GotFocus(object sender, RoutedEventArgs e)
		{
			ClearSelection();
			GiveFocusToLockchartAccesses();
		}

		private void OnHorizontalVerticalDataGridMouseClick(object senders, MouseButtonEventArgs e)
		{
			ClearSelection();
			GiveFocusToLockchartAccesses();
		}

		private void OnGiveFocusToLockchartAccesses(object sender, MouseButtonEventArgs e)
		{
			GiveFocusToLockchartAccesses();
		}

		private void LockchartPreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
		{
			// Keys that KeyboardOutput does not handle pass on unhandled.
			e.Handled = false;
			if (KeyboardOutput(e.Key))
			{
				e.Handled = true;
			}
		}

		/// <summary>
		/// A double click arrives as a press with ClickCount 1 and then one with 2, so the cell is
		/// selected first and then edited. Marking the event handled keeps it from the accesses
		/// part.
		/// </summary>
		private void _PART_ACCESSESDATAGRID_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			_ = Focus();
			Point p = e.GetPosition(_PartAccessesDataGrid);
			if (e.ClickCount == 1)
			{
				OnLeftMouseButtonDown(p);
			}

			if (e.ClickCount == 2)
			{
				OnLeftMouseButtonDoubleClick(p);
			}

			e.Handled = true;
		}

		/// <summary>
		/// Dragging with the left button extends the range only when range selection is on; an
		/// exception during the drag, for instance from a null list, is swallowed.
		/// </summary>
		private void _PART_ACCESSESDATAGRID_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
		{
			try
			{
				if (MultipleSelectionEnabled)
				{
					if (e.LeftButton == MouseButtonState.Pressed)
					{
						Point p = e.GetPosition(_PartAccessesDataGrid);
						OnLeftMouseButtonMove(p);
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Selects the horizontal item under the pointer in its info line without changing the
		/// other axis.
		/// </summary>
		private void _PART_HORIZONTALINFOLINE_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			_ = Focus();
			Point p = e.GetPosition(_PartHorizontalInfoLine);
			OnMouseLeftButtonDownHorizontal(p);
			e.Handled = true;
		}

		/// <summary>
		/// Selects the vertical item under the pointer in its info line without changing the other
		/// axis.
		/// </summary>
		private void _PART_VERTICALINFOLINE_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			_ = Focus();
			Point p = e.GetPosition(_PartVerticalInfoLine);
			OnMouseLeftButtonDownVertical(p);
			e.Handled = true;
		}

		/// <summary>
		/// Selects the clicked cell's item on both axes, then ClearSelection makes it the anchor of
		/// any following drag. A click outside the items does nothing.
		/// </summary>
		private void OnLeftMouseButtonDown(Point p)
		{
			Point indexesLockchartAccesses = GetIndexAccessDataGridOnMouse(p, false);
			if (indexesLockchartAccesses.X == -1)
			{
				return;
			}

			int indexAccessHor = (int)indexesLockchartAccesses.X;
			int indexAccessVer = (int)indexesLockchartAccesses.Y;

			SelectedHorizontalItem = HorizontalItems[indexAccessHor];
			SelectedVerticalItem = VerticalItems[indexAccessVer];
			ClearSelection();
			RedrawAccesses();
			RepaintInfoLines();
		}

		/// <summary>
		/// Rebuilds both selected lists from the anchor to the cell under the pointer on every
		/// move, then scrolls one step toward an edge the pointer is near; because this runs per
		/// move event, the scroll speed follows the mouse.
		/// </summary>
		private void OnLeftMouseButtonMove(Point p)
		{
			Point indexesLockchartAccesses = GetIndexAccessDataGridOnMouse(p, false);
			if (indexesLockchartAccesses.X == -1)
			{
				return;
			}

			int indexAccessHor = (int)indexesLockchartAccesses.X;
			int indexAccessVer = (int)indexesLockchartAccesses.Y;

			LastHorizontalItemXPos = indexAccessHor;
			LastVerticalItemYPos = indexAccessVer;
			SelectedHorizontalItems.Clear();
			SelectedVerticalItems.Clear();

			// HORIZONTAL
			if (indexAccessHor < FirstHorizontalItemXPos)
			{
				HorizontalInvertedSelection = true;
				for (int i = indexAccessHor; i <= FirstHorizontalItemXPos; i++)
				{
					SelectedHorizontalItems.Add(HorizontalItems[i]);
				}
			}
			else
			{
				HorizontalInvertedSelection = false;
				for (int i = FirstHorizontalItemXPos; i <= indexAccessHor; i++)
				{
					SelectedHorizontalItems.Add(HorizontalItems[i]);
				}
			}

			// VERTICAL
			if (indexAccessVer < FirstVerticalItemYPos)
			{
				VerticalInvertedSelection = true;
				for (int i = indexAccessVer; i <= FirstVerticalItemYPos; i++)
				{
					SelectedVerticalItems.Add(VerticalItems[i]);
				}
			}
			else
			{
				VerticalInvertedSelection = false;
				for (int i = FirstVerticalItemYPos; i <= indexAccessVer; i++)
				{
					SelectedVerticalItems.Add(VerticalItems[i]);
				}
			}

			// Both
			double widthToWork = _PartAccessesDataGrid.ActualWidth;
			if (_PART_VERTICALSCROLLBAR.Visibility == Visibility.Visible)
			{
				widthToWork -= _PART_VERTICALSCROLLBAR.ActualWidth;
			}

			double itemsVisible = Math.Floor(widthToWork / RowHeight);
			// Scrolls forward near the far edge: with hiddenColumns 1 and 20 visible, index 18
			// gives 21 >= 21.
			if (indexAccessHor + 3 >= this.hiddenColumns + itemsVisible)
			{
				_PART_HORIZONTALSCROLLBAR.Value++;
			}

			// Scrolls back near the first visible item: with hiddenColumns 10, hovering index 10
			// gives 9 < 10.
			if (indexAccessHor - 1 < this.hiddenColumns)
			{
				_PART_HORIZONTALSCROLLBAR.Value--;
			}

			double heightToWork = _PartAccessesDataGrid.ActualHeight;
			if (_PART_HORIZONTALSCROLLBAR.Visibility == Visibility.Visible)
			{
				heightToWork -= _PART_HORIZONTALSCROLLBAR.ActualHeight;
			}

			itemsVisible = Math.Floor(heightToWork / RowHeight);
			if (indexAccessVer + 3 >= this.hiddenRows + itemsVisible)
			{
				_PART_VERTICALSCROLLBAR.Value++;
			}

			if (indexAccessVer - 1 < this.hiddenRows)
			{
				_PART_VERTICALSCROLLBAR.Value--;
			}

			RedrawAccesses();
			RepaintInfoLines();
		}

		/// <summary>
		/// Collapses the range to the current selected items and empties both lists. Both item
		/// lists must be non-null; a selected item not in its list gives positions of -1.
		/// </summary>
		public void ClearSelection()
		{
			int indexHorizontal = HorizontalItems.IndexOf(SelectedHorizontalItem);
			int indexVertical = VerticalItems.IndexOf(SelectedVerticalItem);
			FirstHorizontalItemXPos = indexHorizontal;
			LastHorizontalItemXPos = indexHorizontal;
			FirstVerticalItemYPos = indexVertical;
			LastVerticalItemYPos = indexVertical;
			HorizontalInvertedSelection = false;
			VerticalInvertedSelection = false;
			SelectedHorizontalItems.Clear();
			SelectedVerticalItems.Clear();
		}

		/// <summary>
		/// An index of -1 means the pointer is beyond the list, and nothing changes.
		/// </summary>
		private void OnMouseLeftButtonDownHorizontal(Point p)
		{
			int indexOnMouse = GetIndexItemDataGridOnMouse(p, false, false);
			if (indexOnMouse == -1)
			{
				return;
			}

			int itemIndex = indexOnMouse;
			SelectedHorizontalItem = HorizontalItems[itemIndex];
			RedrawAccesses();
			RepaintHorizontalInfoLine();
		}

		private void OnMouseLeftButtonDownVertical(Point p)
		{
			int indexOnMouse = GetIndexItemDataGridOnMouse(p, false, true);
			if (indexOnMouse == -1)
			{
				return;
			}

			int itemIndex = indexOnMouse;
			SelectedVerticalItem = VerticalItems[itemIndex];
			RedrawAccesses();
			RepaintVerticalInfoLine();
		}

		/// <summary>
		/// The side comes from the half of the cell the pointer is in; only a true result from the
		/// editor repaints.
		/// </summary>
		private void OnLeftMouseButtonDoubleClick(Point p)
		{
			Point indexesLockchartAccesses = GetIndexAccessDataGridOnMouse(p, false);
			if (indexesLockchartAccesses.X == -1)
			{
				return;
			}

			LockchartAccessSide side = GetSideOfAccess(p);
			int accessIndexX = (int)indexesLockchartAccesses.X;
			int accessIndexY = (int)indexesLockchartAccesses.Y;
			if (EditingAccessResult(accessIndexX + 1, accessIndexY + 1, side))
			{
				RepaintAccesses();
				RepaintInfoLines();
			}
		}

		/// <summary>
		/// Converts a pointer position in an info line to a 0-based item index. With draw offset d,
		/// RowHeight - d is added and one item subtracted: at RowHeight 35, d 15 and hiddenRows 30,
		/// y 10 gives 28 and y 25 gives 29. Every caller shown passes tolerance false, so
		/// out-of-range positions return -1.
		/// </summary>
		private int GetIndexItemDataGridOnMouse(Point p, bool tolerance, bool isVertical)
		{
			double m = p.X;
			if (isVertical)
			{
				m = p.Y;
			}

			int offsetAdjustment = 0;
			if (isVertical)
			{
				if (_PartVerticalInfoLine.DrawOffset != 0)
				{
					m += RowHeight - _PartVerticalInfoLine.DrawOffset;
					offsetAdjustment = -1;
				}

				int itemY = (int)Math.Floor(m / RowHeight);
				itemY += this.hiddenRows - 1 + offsetAdjustment;
				if (!tolerance)
				{
					if (itemY < 0 || itemY > VerticalItems.Count - 1)
					{
						return -1;
					}
				}

				itemY = Math.Max(0, itemY);
				itemY = Math.Min(itemY, VerticalItems.Count - 1);
				return itemY;
			}
			else
			{
				if (_PartHorizontalInfoLine.DrawOffset != 0)
				{
					m += RowHeight - _PartHorizontalInfoLine.DrawOffset;
					offsetAdjustment = -1;
				}

				int itemX = (int)Math.Floor(m / RowHeight);
				itemX += this.hiddenColumns - 1 + offsetAdjustment;
				if (!tolerance)
				{
					if (itemX < 0 || itemX > HorizontalItems.Count - 1)
					{
						return -1;
					}
				}

				itemX = Math.Max(0, itemX);
				itemX = Math.Min(itemX, HorizontalItems.Count - 1);
				return itemX;
			}
		}

		/// <summary>
		/// Two-axis form of the same conversion. Without offsets, at RowHeight 35 with
		/// hiddenColumns 4 and hiddenRows 1, the point (80, 40) gives column 2 + 3 = 5 and row 1.
		/// Outside either list both coordinates are -1.
		/// </summary>
		private Point GetIndexAccessDataGridOnMouse(Point p, bool tolerance)
		{
			double dx = p.X;
			double dy = p.Y;
			int offsetAdjustmentX = 0;
			int offsetAdjustmentY = 0;
			if (_PartAccessesDataGrid.DrawHorizontalOffset != 0)
			{
				dx += RowHeight - _PartAccessesDataGrid.DrawHorizontalOffset;
				offsetAdjustmentX = -1;
			}

			if (_PartAccessesDataGrid.DrawVerticalOffset != 0)
			{
				dy += RowHeight - _PartAccessesDataGrid.DrawVerticalOffset;
				offsetAdjustmentY = -1;
			}

			int itemX = (int)Math.Floor(dx / RowHeight);
			int itemY = (int)Math.Floor(dy / RowHeight);
			itemX += this.hiddenColumns - 1 + offsetAdjustmentX;
			itemY += this.hiddenRows - 1 + offsetAdjustmentY;
			if (!tolerance)
			{
				if (itemX < 0 || itemX > HorizontalItems.Count - 1)
				{
					return new Point(-1, -1);
				}

				if (itemY < 0 || itemY > VerticalItems.Count - 1)
				{
					return new Point(-1, -1);
				}
			}

			itemX = Math.Max(0, itemX);
			itemX = Math.Min(itemX, HorizontalItems.Count - 1);
			itemY = Math.Max(0, itemY);
			itemY = Math.Min(itemY, VerticalItems.Count - 1);
			return new Point(itemX, itemY);
		}

		/// <summary>
		/// The left half of a cell, up to and including its middle, is side A. RowHeight / 2 is
		/// integer division, so at 35 the cut is 17: x offset 17 in the cell gives A, 18 gives B.
		/// Only the horizontal draw offset is taken into account.
		/// </summary>
		private LockchartAccessSide GetSideOfAccess(Point p)
		{
			double xOffset = p.X;
			double yOffset = p.Y;
			if (_PartAccessesDataGrid.DrawHorizontalOffset != 0)
			{
				xOffset += RowHeight - _PartAccessesDataGrid.DrawHorizontalOffset;
			}

			double itemX = Math.Floor(xOffset / RowHeight);
			if (xOffset - (itemX * RowHeight) <= RowHeight / 2)
			{
				return LockchartAccessSide.A;
			}
			else
			{
				return LockchartAccessSide.B;
			}
		}

		private void AccessesMouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
		{
			// e.Delta / RowHeight is integer division before Floor: one notch of 120 at RowHeight
			// 35 gives 3 rows, negated so a downward notch (-120) scrolls forward by 3; a
			// RowHeight above 120 gives 0 rows per notch. A disabled bar ignores the wheel.
			int rowsToScroll = -(int)Math.Floor((double)(e.Delta / RowHeight));
			if (_PART_VERTICALSCROLLBAR.IsEnabled)
			{
				_PART_VERTICALSCROLLBAR.Value += rowsToScroll;
			}
		}

		private void VerticalMouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
		{
			// The vertical grid's wheel drives the custom vertical bar with the same row count as
			// the accesses area.
			int rowsToScroll = -(int)Math.Floor((double)(e.Delta / RowHeight));
			if (_PART_VERTICALSCROLLBAR.IsEnabled)
			{
				_PART_VERTICALSCROLLBAR.Value += rowsToScroll;
			}
		}

		private void HorizontalMouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
		{
			// The horizontal grid's wheel drives the custom horizontal bar, so scrolling that grid
			// moves the columns.
			int rowsToScroll = -(int)Math.Floor((double)(e.Delta / RowHeight));
			if (_PART_HORIZONTALSCROLLBAR.IsEnabled)
			{
				_PART_HORIZONTALSCROLLBAR.Value += rowsToScroll;
			}
		}

		// SPLITTER

		private void PartSplitter_Moved(double left, double top)
		{
			// After a drag ends, the layout is recomputed, the new position is stored so
			// OnSplitterLeftChanged and OnSplitterTopChanged resize the splitter's items column
			// and row, and SplitterMovedEvent bubbles up.
			UpdateScrollBars();
			SplitterLeft = left;
			SplitterTop = top;
			RoutedEventArgs newEventArgs = new RoutedEventArgs(SplitterMovedEvent);
			RaiseEvent(newEventArgs);
		}

		private void PartSplitter_Moving(double left, double top)
		{
			// During a drag only the layout and drawing are refreshed; the position is stored when
			// the drag ends.
			UpdateScrollBars();
			RepaintAccesses();
			RepaintInfoLines();
		}

		// VERTICAL DATAGRID

		private void OnVerticalColumnWidthChanged(object sender, ColumnWidthChangedEventArgs e)
		{
			// Stores a user-resized width in the model field at the column's display position plus
			// one. A width of zero or less asks for an auto fit from CalcMaxTextWidth, falling
			// back to the original width when that gives 0. The model is marked loading during the
			// update, listeners are told, and the columns are rebuilt.
			CustomRadGridView dg = sender as CustomRadGridView;
			if (dg == null)
			{
				return;
			}

			if (e.Column.DisplayIndex < 0)
			{
				return;
			}

			ColumnsDataModel columnsModel = VerticalColumns;
			columnsModel.GetFieldInfo(e.Column.DisplayIndex + 1).IsLoading = true;

			// Convert.ToInt32 rounds to the nearest whole number, halves to even, so 120.5 becomes
			// 120.
			double newActualWidth = Convert.ToInt32(e.NewWidth.DisplayValue);
			if (newActualWidth <= 0)
			{
				newActualWidth = CalcMaxTextWidth(dg, columnsModel.GetFieldInfo(e.Column.DisplayIndex + 1), e.Column);
				if (newActualWidth == 0)
				{
					newActualWidth = e.OriginalWidth.DisplayValue;
				}
			}

			columnsModel.GetFieldInfo(e.Column.DisplayIndex + 1).Width = (int)newActualWidth;
			columnsModel.GetFieldInfo(e.Column.DisplayIndex + 1).IsLoading = false;

			RoutedEventArgs newEventArgs = new RoutedEventArgs(VerticalColumnsChangedEvent);
			RaiseEvent(newEventArgs);

			SetupFieldsAffected(dg, columnsModel, true);
		}

		private void OnVerticalColumnsReordering(object sender, Telerik.Windows.Controls.ColumnReorderingEventArgs e)
		{
			// Cancels the grid's own move and moves the field in the model instead, where Fields
			// is 0-based: dragging display index 0 to 2 removes field 0 and inserts it at 2.
			// IsReordering blocks the event raised during the rebuild until SetupFieldsAffected
			// resets it.
			CustomRadGridView columns = (CustomRadGridView)sender;
			if (columns == null)
			{
				return;
			}

			int targetIndex = e.NewDisplayIndex;
			int currentIndex = e.Column.DisplayIndex;
			if (currentIndex < 0)
			{
				return;
			}

			ColumnsDataModel columnsModel = VerticalColumns;
			if (columnsModel.IsReordering)
			{
				return;
			}

			columnsModel.IsReordering = true;
			ColumnsInformation col = columnsModel.Fields[currentIndex];
			columnsModel.Fields.RemoveAt(currentIndex);
			columnsModel.Fields.Insert(targetIndex, col);
			SetupFieldsAffected(columns, columnsModel, true);
			if (columns.FrozenColumnCount < 0)
			{
				columns.FrozenColumnCount = 0;
			}

			e.Cancel = true;
			RoutedEventArgs newEventArgs = new RoutedEventArgs(VerticalColumnsChangedEvent);
			RaiseEvent(newEventArgs);
		}

		private void OnVerticalGridDataLoaded(object sender, EventArgs e)
		{
			// One-shot: unhooks itself, marks widths and the first column pass as pending, and
			// builds the deferred columns; the model may be null if it was cleared meanwhile.
			_PartVerticalDataGrid.DataLoaded -= new EventHandler<EventArgs>(OnVerticalGridDataLoaded);
			_VerticalColumnsWidthLoaded = true;
			_VerticalColumnsInitLoaded = true;
			if (!(sender is RadGridView grid))
			{
				return;
			}

			ColumnsDataModel column = VerticalColumns;
			SetupFieldsAffected(_PartVerticalDataGrid, column, true);
		}

		// HORIZONTAL DATAGRID

		private void OnHorizontalColumnWidthChanged(object sender, ColumnWidthChangedEventArgs e)
		{
			// Horizontal counterpart of OnVerticalColumnWidthChanged, writing into
			// HorizontalColumns and raising HorizontalColumnsChangedEvent.
			CustomRadGridView dg = sender as CustomRadGridView;
			if (dg == null)
			{
				return;
			}

			if (e.Column.DisplayIndex < 0)
			{
				return;
			}

			ColumnsDataModel columnsModel = HorizontalColumns;
			columnsModel.GetFieldInfo(e.Column.DisplayIndex + 1).IsLoading = true;

			double newActualWidth = Convert.ToInt32(e.NewWidth.DisplayValue);
			if (newActualWidth <= 0)
			{
				newActualWidth = CalcMaxTextWidth(dg, columnsModel.GetFieldInfo(e.Column.DisplayIndex + 1), e.Column);
				if (newActualWidth == 0)
				{
					newActualWidth = e.OriginalWidth.DisplayValue;
				}
			}

			columnsModel.GetFieldInfo(e.Column.DisplayIndex + 1).Width = (int)newActualWidth;
			columnsModel.GetFieldInfo(e.Column.DisplayIndex + 1).IsLoading = false;
			RoutedEventArgs newEventArgs = new RoutedEventArgs(HorizontalColumnsChangedEvent);
			RaiseEvent(newEventArgs);
			SetupFieldsAffected(dg, columnsModel, false);
		}

		private void OnHorizontalColumnsReordering(object sender, Telerik.Windows.Controls.ColumnReorderingEventArgs e)
		{
			// Horizontal counterpart of OnVerticalColumnsReordering.
			CustomRadGridView columns = (CustomRadGridView)sender;
			if (columns == null)
			{
				return;
			}

			int targetIndex = e.NewDisplayIndex;
			int currentIndex = e.Column.DisplayIndex;
			if (currentIndex < 0)
			{
				return;
			}

			ColumnsDataModel columnsModel = HorizontalColumns;
			if (columnsModel.IsReordering)
			{
				return;
			}

			columnsModel.IsReordering = true;
			ColumnsInformation col = columnsModel.Fields[currentIndex];
			columnsModel.Fields.RemoveAt(currentIndex);
			columnsModel.Fields.Insert(targetIndex, col);
			SetupFieldsAffected(columns, columnsModel, false);
			if (columns.FrozenColumnCount < 0)
			{
				columns.FrozenColumnCount = 0;
			}

			e.Cancel = true;
			RoutedEventArgs newEventArgs = new RoutedEventArgs(HorizontalColumnsChangedEvent);
			RaiseEvent(newEventArgs);
		}

		private void OnHorizontalGridDataLoaded(object sender, EventArgs e)
		{
			// Horizontal counterpart of OnVerticalGridDataLoaded.
			_PartHorizontalDataGrid.DataLoaded -= new EventHandler<EventArgs>(OnHorizontalGridDataLoaded);

			_HorizontalColumnsWidthLoaded = true;
			_HorizontalColumnsInitLoaded = true;
			if (!(sender is RadGridView grid))
			{
				return;
			}

			ColumnsDataModel column = HorizontalColumns;
			SetupFieldsAffected(_PartHorizontalDataGrid, column, false);
		}
	}
}
