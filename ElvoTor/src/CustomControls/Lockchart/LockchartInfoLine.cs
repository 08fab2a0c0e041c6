/*
 * Draws a strip of job-status icons alongside the lockchart's rows or columns, kept in step with
 * the lockchart's scrolling, and shows a tooltip listing pending cylinder jobs under the mouse.
 * Initialize links the control to a Lockchart and its sizes. RefreshLineInfo then recomputes the
 * drawn extent and calls AdjustVisualFragment, which asks the lockchart for one status per visible
 * slot and stores them in _JobStatus. Repainting goes OnRender, InnerDraw, then background,
 * selection mark, icons and an optional scroll-bar box. The mouse handler reads the same
 * _JobStatus, FirstItem and _DrawOffset state to map the pointer back to a lockchart item.
 */
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Jobs;
using ElvoTor.Utils.DependencyInjection;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Telerik.Windows.Controls;
using Lockchart = ElvoTor.CustomControls.Lockchart.Lockchart;

namespace ElvoTor.CustomControls.Lockchart
{
    /// <summary>
    /// Items are addressed 1-based through FirstItem, while _JobStatus is 0-based from the first
    /// drawn slot; each slot is _AccessesSize long along the strip and _FixedSize across it.
    /// </summary>
    public class LockchartInfoLine : Control
    {
        #region Properties
        public bool IsVertical
        {
            get { return _IsVertical; }
            set
            {
                // Equal values return early so repeated assignments do not re-query statuses; any
                // real change rebuilds sizes and statuses through RefreshLineInfo.
                if (_IsVertical == value) return;
                _IsVertical = value;
                RefreshLineInfo();
            }
        }

        public int AccessesSize
        {
            get { return _AccessesSize; }
            set
            {
                if (_AccessesSize == value) return;
                _AccessesSize = value;
                RefreshLineInfo();
            }
        }

        /// <summary>
        /// 1-based index of the first item aligned with the strip's start; changing it re-queries
        /// statuses for the new visible window.
        /// </summary>
        public int FirstItem
        {
            get { return _FirstItem; }
            set
            {
                if (_FirstItem == value) return;
                _FirstItem = value;
                RefreshLineInfo();
            }
        }

        /// <summary>
        /// Partial scroll amount; when nonzero, one extra lead item before FirstItem is drawn
        /// partly hidden at the start of the strip.
        /// </summary>
        public double DrawOffset => _DrawOffset;

        /// <summary>
        /// Only repaints, because the scroll-bar box does not change which items are visible.
        /// </summary>
        public bool ScrollBarVisible
        {
            get { return _ScrollBarVisible; }
            set
            {
                if (_ScrollBarVisible == value) return;
                _ScrollBarVisible = value;
                this.InvalidateVisual();
            }
        }
        #endregion
        #region Private Fields
        /// <summary>
        /// Drawn extent: the region size clamped along the strip to item count times _AccessesSize;
        /// it stays zero until RefreshLineInfo succeeds, which keeps InnerDraw from drawing.
        /// </summary>
        private Size _Size;
        /// <summary>
        /// Full region size from the lockchart; the scroll-bar box is placed against this rather
        /// than _Size.
        /// </summary>
        private Size _InfoSize;
        private Lockchart _Lockchart;
        private int _ItemNumber;

        private int _AccessesSize;
        private int _FixedSize;
        private bool _IsVertical;
        private double _DrawOffset;

        private SolidColorBrush _Background = Brushes.White;
        private SolidColorBrush _BorderBrush;
        private bool _ScrollBarVisible;
        private double _ScrollBarSize;
        private Pen _ScrollBarBorder;

        /// <summary>
        /// One status per drawn slot; while empty, both hit testing and icon drawing do nothing.
        /// </summary>
        private JobElementStatus[] _JobStatus = new JobElementStatus[0];
        private int _FirstItem = 1;

        /// <summary>
        /// Indexed by the byte value of a JobElementStatus; InitializeJobImages fills all six
        /// slots, leaving slot 0 null.
        /// </summary>
        private ImageSource[] _StatusImages = new ImageSource[6];
        /// <summary>
        /// Inset applied on every side of each status icon inside its square.
        /// </summary>
        private int _BorderWidth = 6;
        #endregion

        #region Constructors
        public LockchartInfoLine()
        {
            this.SizeChanged += OnSizeChanged;
            // FindResource throws when a key is missing, so these application resources must exist
            // before the control is built.
            _BorderBrush = (SolidColorBrush)Application.Current.FindResource("WhiteSmoke");
            _ScrollBarBorder = new Pen((SolidColorBrush)Application.Current.FindResource("Gray"), 1);

            InitializeJobImages();
        }

        /// <summary>
        /// Fields are assigned directly, bypassing the setters, so nothing is refreshed here; _Size
        /// stays zero and nothing is drawn until RefreshLineInfo runs through a setter, SetZoom,
        /// SetOffset or a size change.
        /// </summary>
        public void Initialize(Lockchart lockchart, int accessSize, int fixedSize, int borderWidth, bool isVertical)
        {
            _Lockchart = lockchart;
            _AccessesSize = accessSize;
            _FixedSize = fixedSize;
            _IsVertical = isVertical;
            _BorderWidth = borderWidth;

            _InfoSize = _Lockchart.GetLineInfoRegionSize(isVertical);

            this.MouseMove += LockchartInfoLine_MouseEnter;
            this.MouseLeave += LockchartInfoLine_MouseLeave;

            this.MouseMove += LockchartInfoLine_MouseEnter;
            this.ToolTip = new ToolTip();
            this.ToolTipOpening += LockchartInfoLine_ToolTipOpening;
            this.ToolTip = new ToolTip();
        }

        /// <summary>
        /// Handling ToolTipOpening cancels the opening, so the empty ToolTip never shows until the
        /// mouse handler has filled its content.
        /// </summary>
        private void LockchartInfoLine_ToolTipOpening(object sender, ToolTipEventArgs e)
        {
            if (((ToolTip)ToolTip).Content == null)
            {
                e.Handled = true;
                return;
            }
        }

        /// <summary>
        /// Runs on every mouse move: it clears and closes the tooltip, maps the pointer to a slot,
        /// and reopens the tooltip only when that slot holds a cylinder with pending jobs.
        /// </summary>
        private void LockchartInfoLine_MouseEnter(object sender, MouseEventArgs e)
        {
            var languageManager = ServiceLocator.Current.GetService<ILanguageManager>();
            var lockchart = this.ParentOfType<Lockchart>();
            // The position is relative to the lockchart's LockchartSplitter, not to this control.
            var mousePos = Mouse.GetPosition(lockchart.FindChildByType<LockchartSplitter>());
            ((ToolTip)ToolTip).Content = null;
            ((ToolTip)ToolTip).IsOpen = false;
            this.InvalidateVisual();

            if (_IsVertical == false)
            {
                // Example: X = 100, _AccessesSize = 20, no offset gives (100 - 36) / 20 = 3.2,
                // slot 3; with _DrawOffset = 5, lead is 1 and (64 + 15) / 20 = 3.95, still slot 3,
                // which then counts the partly hidden lead slot.
                var lead = _DrawOffset > 0 ? 1 : 0;
                var posIndex = (int)((Math.Max(0, mousePos.X - 36) + lead * (_AccessesSize - _DrawOffset)) / _AccessesSize);
                // Clamping at zero keeps the index non-negative, so only the upper bound needs
                // checking; an empty _JobStatus always returns here.
                if (posIndex > _JobStatus.Length - 1)
                    return;
                // Only CylinderPending slots get a tooltip, and in the horizontal strip only while
                // the lockchart is not flipped.
                if (_JobStatus[posIndex] == JobElementStatus.CylinderPending)
                {
                    if (lockchart.Flipped == false)
                    {
                        // Maps the slot to a 0-based list index: FirstColumn = 10, slot 3, no lead
                        // gives 3 + 10 - 1 = 12; with a lead slot, slot 0 is the item before
                        // FirstColumn, hence the extra minus one.
                        var col = (CylinderListItemAdapter)lockchart.HorizontalItems[posIndex + lockchart.FirstColumn - 1 - lead];
                        var pendingJobs = ServiceLocator.Current.GetService<ICylinderJobsService>().GetCylinderJobsBySystem(col.IDSystem).ToList();
                        // Keeps only Pending jobs whose cylinder ID matches this column's item.
                        var jobs = pendingJobs.FindAll(p => p.Cylinder.ID == col.ID.ID && p.Status == Types.Jobs.JobStatus.Pending);
                        if (jobs.Count > 0)
                        {
                            // The text is a localized prefix plus the first job's key marking,
                            // followed by one line per distinct reason, so repeated reasons appear
                            // once.
                            var jobsReasons = jobs.Select(x => x.Reason).Distinct().ToArray();
                            ((ToolTip)ToolTip).Content =
                                $@"{languageManager["CHOLETCK0002"]} {jobs[0].CKey.Marking}";
                            foreach (var jobReason in jobsReasons)
                                ((ToolTip)ToolTip).Content += $@" {Environment.NewLine}- {ElvoTor.Conversions.JobConversions.JobReasonToString(jobReason)}";
                            ((ToolTip)ToolTip).IsOpen = true;
                            this.InvalidateVisual();
                            return;
                        }
                    }
                }
            }
            else
            {
                var lead = _DrawOffset > 0 ? 1 : 0;
                // Same slot mapping as the horizontal case, using the Y coordinate.
                var posIndex = (int)((Math.Max(0, mousePos.Y - 36) + lead * (_AccessesSize - _DrawOffset)) / _AccessesSize);
                if (posIndex > _JobStatus.Length - 1)
                    return;
                if (_JobStatus[posIndex] == JobElementStatus.CylinderPending)
                {
                    // The vertical strip shows tooltips only when the lockchart is flipped, the
                    // mirror of the horizontal rule.
                    if (lockchart.Flipped == true)
                    {
                        var row = (CylinderListItemAdapter)lockchart.VerticalItems[posIndex + lockchart.FirstRow - 1 - lead];
                        var pendingJobs = ServiceLocator.Current.GetService<ICylinderJobsService>().GetCylinderJobsBySystem(row.IDSystem).ToList();
                        var jobs = pendingJobs.FindAll(p => p.Cylinder.ID == row.ID.ID && p.Status == Types.Jobs.JobStatus.Pending);
                        if (jobs.Count > 0)
                        {
                            var jobsReasons = jobs.Select(x => x.Reason).Distinct().ToArray();
                            ((ToolTip)ToolTip).Content =
                                $@"{languageManager["CHOLETCK0002"]} {jobs[0].CKey.Marking}";
                            foreach (var jobReason in jobsReasons)
                                ((ToolTip)ToolTip).Content += $@" {Environment.NewLine}- {ElvoTor.Conversions.JobConversions.JobReasonToString(jobReason)}";
                            ((ToolTip)ToolTip).IsOpen = true;
                            this.InvalidateVisual();
                            return;
                        }
                    }
                    else
                        ((ToolTip)ToolTip).IsOpen = false;
                }
                this.InvalidateVisual();
            }
        }

        private void LockchartInfoLine_MouseLeave(object sender, MouseEventArgs e)
        {
            ((ToolTip)ToolTip).IsOpen = false;
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Both values are set before a single refresh, instead of two refreshes through setters.
        /// </summary>
        public void SetZoom(int accessSize, int borderWidth)
        {
            _AccessesSize = accessSize;
            _BorderWidth = borderWidth;
            RefreshLineInfo();
        }
        /// <summary>
        /// When the lockchart or its item list is missing, only _ItemNumber is reset; _Size,
        /// _JobStatus and the visual keep their previous values.
        /// </summary>
        public void RefreshLineInfo()
        {
            if (_Lockchart == null)
            {
                _ItemNumber = 0;
                return;
            }
            if (IsVertical == true)
            {
                if (_Lockchart.VerticalItems == null)
                {
                    _ItemNumber = 0;
                    return;
                }
            }
            else
            {
                if (_Lockchart.HorizontalItems == null)
                {
                    _ItemNumber = 0;
                    return;
                }
            }
            _InfoSize = _Lockchart.GetLineInfoRegionSize(IsVertical);
            if (IsVertical == true)
            {
                _ItemNumber = _Lockchart.VerticalItems.Count;
                // Example: 50 rows of 20 in a region 300 high gives a height of min(1000, 300) =
                // 300; 10 rows give 200, so icons never extend past the last item.
                _Size = new Size(_InfoSize.Width, Math.Min(_ItemNumber * _AccessesSize, _InfoSize.Height));
            }
            else
            {
                _ItemNumber = _Lockchart.HorizontalItems.Count;
                _Size = new Size(Math.Min(_ItemNumber * _AccessesSize, _InfoSize.Width), _InfoSize.Height);
            }
            // Statuses are fetched before invalidating so the next render uses the new window.
            AdjustVisualFragment();
            this.InvalidateVisual();
        }

        /// <summary>
        /// Re-queries only when the offset crosses between zero and nonzero, since that alone
        /// decides whether a lead item is fetched; other changes are just stored, without a repaint
        /// here.
        /// </summary>
        public void SetOffset(double offset)
        {
            var doChange = false;
            if (offset == 0)
            {
                if (_DrawOffset != 0)
                    doChange = true;
            }
            if (offset != 0 && _DrawOffset == 0)
                doChange = true;
            _DrawOffset = offset;
            if (doChange)
                RefreshLineInfo();
        }

        /// <summary>
        /// Stored only; it takes effect at the next render.
        /// </summary>
        public void SetScrollBarSize(double size)
        {
            _ScrollBarSize = size;
        }

        #endregion
        #region Protected Methods
        protected override void OnRender(DrawingContext drawingContext)
        {
            InnerDraw(drawingContext);
        }

        /// <summary>
        /// A zero _Size also guarantees RefreshLineInfo passed its null checks, so _Lockchart is
        /// set before DrawMarks dereferences it; later layers paint over earlier ones.
        /// </summary>
        private void InnerDraw(DrawingContext dc)
        {
            if (_Size.Width <= 0)
                return;
            if (_Size.Height <= 0)
                return;
            DrawBackground(dc);
            DrawMarks(dc);
            if (_IsVertical)
                DrawSeparatorsVertical(dc);
            else
                DrawSeparatorsHorizontal(dc);
            if (ScrollBarVisible == true)
                DrawScrollBar(dc);
        }

        private void DrawBackground(DrawingContext dc)
        {
            // Uses the actual control size, so the background covers area beyond _Size too.
            var rect = new Rect(0, 0, this.ActualWidth, this.ActualHeight);
            dc.DrawRectangle(_Background, null, rect);
        }

        private void DrawMarks(DrawingContext dc)
        {
            var selectedIndex = -1;
            var first = -1;
            // Each range is 1 only when first and last positions are equal, so the mark is drawn
            // only for a single-cell selection.
            var rangeX = Math.Abs(_Lockchart.LastHorizontalItemXPos - _Lockchart.FirstHorizontalItemXPos) + 1;
            var rangeY = Math.Abs(_Lockchart.LastVerticalItemYPos - _Lockchart.FirstVerticalItemYPos) + 1;
            if (IsVertical)
                selectedIndex = _Lockchart.VerticalItems.IndexOf(_Lockchart.SelectedVerticalItem);
            else
                selectedIndex = _Lockchart.HorizontalItems.IndexOf(_Lockchart.SelectedHorizontalItem);
            // Selected slot relative to FirstItem: selected index 12 with FirstItem 10 gives slot
            // 3; a selection above the window gives a negative value and nothing is drawn.
            first = selectedIndex - (FirstItem - 1);
            if (selectedIndex < 0 || first < 0)
                return;
            if (IsVertical)
            {
                // With an offset, the lead slot starts at -(_AccessesSize - _DrawOffset), so
                // FirstItem's slot starts at _DrawOffset; slot 3 of 20 with offset 5 starts at 64.
                double y = first * _AccessesSize - 1;
                if (_DrawOffset != 0)
                    y += _DrawOffset;
                var rect = new Rect(0, y, _FixedSize, _AccessesSize);
                // Clipping keeps the mark inside the drawn extent when the slot runs past the last
                // item.
                rect.Intersect(new Rect(0, 0, _Size.Width, _Size.Height));
                if (rangeX == 1 && rangeY == 1)
                    dc.DrawRectangle(_BorderBrush, null, rect);
            }
            else
            {
                double x = first * _AccessesSize - 1;
                if (_DrawOffset != 0)
                    x += _DrawOffset;
                var rect = new Rect(x, 0, _AccessesSize, _FixedSize);
                rect.Intersect(new Rect(0, 0, _Size.Width, _Size.Height));
                if (rangeX == 1 && rangeY == 1)
                    dc.DrawRectangle(_BorderBrush, null, rect);
            }
        }

        private void DrawSeparatorsHorizontal(DrawingContext dc)
        {
            var i = 0;
            var length = _JobStatus.Length;

            double x = 0;
            // The lead slot starts before zero: _AccessesSize 20 and offset 5 place it at -15,
            // leaving 5 units visible.
            if (_DrawOffset != 0)
                x -= _AccessesSize - _DrawOffset;
            while (x < _Size.Width && i < length)
            {
                var state = _JobStatus[i];
                // None slots get no icon but still advance the position, keeping later icons
                // aligned.
                if (state != JobElementStatus.None)
                    DrawElementSeparator(dc, state, x, 0);
                x += _AccessesSize;
                i++;
            }
        }

        private void DrawSeparatorsVertical(DrawingContext dc)
        {
            var i = 0;
            var length = _JobStatus.Length;

            double y = 0;
            if (_DrawOffset != 0)
                y -= _AccessesSize - _DrawOffset;
            while (y < _Size.Height && i < length)
            {
                var state = _JobStatus[i];
                if (state != JobElementStatus.None)
                    DrawElementSeparator(dc, state, 0, y);
                y += _AccessesSize;
                i++;
            }
        }

        /// <summary>
        /// Picks one of three cases: the lead slot cut at the start, a slot overhanging the end, or
        /// a slot drawn whole; every case clips to the drawn extent.
        /// </summary>
        private void DrawElementSeparator(DrawingContext dc, JobElementStatus state, double x, double y)
        {
            var size = Math.Min(_FixedSize, _AccessesSize);
            var rect = GetSeparatorRect(x, y);
            if (_DrawOffset != 0)
            {
                if (IsVertical == false)
                {
                    if (x < 0)
                    {
                        // Keeps the trailing part of the bitmap. A 32-pixel-wide image with offset
                        // 5 and realSize 20 gives ratio 0.25, skips (int)(32 * 0.75) = 24 columns
                        // and keeps the last 8.
                        ImageSource imageSource = _StatusImages[(byte)state];
                        if (imageSource == null)
                            return;
                        rect.Intersect(new Rect(0, 0, _Size.Width, _Size.Height));
                        var realSize = Math.Min(_FixedSize, _AccessesSize);
                        var ratio = Math.Min(1d, _DrawOffset / realSize);
                        var w = ((BitmapSource)imageSource).PixelWidth;
                        var h = ((BitmapSource)imageSource).PixelHeight;
                        var barcodeWidth = ((BitmapSource)imageSource).PixelWidth;
                        var pixelOffsetX = (int)(w * (1d - ratio));
                        var crop = new CroppedBitmap((BitmapSource)imageSource, new Int32Rect(pixelOffsetX, 0,
                            barcodeWidth - pixelOffsetX, h));
                        dc.DrawImage(crop, rect);
                        return;
                    }
                }
                else
                {
                    if (y < 0)
                    {
                        ImageSource imageSource = _StatusImages[(byte)state];
                        if (imageSource == null)
                            return;
                        rect.Intersect(new Rect(0, 0, _Size.Width, _Size.Height));
                        var realSize = Math.Min(_FixedSize, _AccessesSize);
                        var ratio = Math.Min(1d, _DrawOffset / realSize);
                        var h = ((BitmapSource)imageSource).PixelHeight;
                        var barcodeHeight = ((BitmapSource)imageSource).PixelHeight;
                        var barcodeWidth = ((BitmapSource)imageSource).PixelWidth;
                        var pixelOffsetY = (int)(h * (1d - ratio));
                        var crop = new CroppedBitmap((BitmapSource)imageSource, new Int32Rect(0, pixelOffsetY, barcodeWidth,
                            barcodeHeight - pixelOffsetY));
                        dc.DrawImage(crop, rect);
                        return;
                    }
                }
            }

            if (IsVertical)
            {
                if (y + size > _Size.Height - 1)
                {
                    // Overhang past the far edge: size 20 at y = 290 with height 300 gives 310 -
                    // 299 = 11.
                    var offset = -(_Size.Height - 1 - (y + size));
                    ImageSource imageSource = _StatusImages[(byte)state];
                    if (imageSource == null)
                        return;
                    rect.Intersect(new Rect(0, 0, _Size.Width - 1, _Size.Height - 1));
                    if (rect.IsEmpty)
                        return;
                    var realSize = Math.Min(_FixedSize, _AccessesSize);
                    var ratio = offset / (realSize - _BorderWidth);
                    var h = ((BitmapSource)imageSource).PixelHeight;
                    var barcodeHeight = ((BitmapSource)imageSource).PixelHeight;
                    var barcodeWidth = ((BitmapSource)imageSource).PixelWidth;
                    // Continuing the example with _BorderWidth 6: ratio 11 / 14, about 0.786; a
                    // 32-pixel-high image loses floor(32 * 0.786 * 0.75) = 18 rows from the
                    // bottom, keeping 14.
                    var pixelOffsetY = (int)Math.Floor(h * ratio * 0.75);
                    // A non-positive cut draws the whole image into the clipped rect instead of
                    // building a crop.
                    if (pixelOffsetY > 0)
                    {
                        var crop = new CroppedBitmap((BitmapSource)imageSource, new Int32Rect(0, 0, barcodeWidth,
                            barcodeHeight - pixelOffsetY));
                        dc.DrawImage(crop, rect);
                    }
                    else
                        dc.DrawImage(_StatusImages[(byte)state], rect);
                    return;
                }
            }
            else
            {
                if (x + size > _Size.Width - 1)
                {
                    var offset = -(_Size.Width - 1 - (x + size));
                    ImageSource imageSource = _StatusImages[(byte)state];
                    if (imageSource == null)
                        return;
                    rect.Intersect(new Rect(0, 0, _Size.Width - 1, _Size.Height - 1));
                    if (rect.IsEmpty)
                        return;
                    var realSize = Math.Min(_FixedSize, _AccessesSize);
                    var ratio = offset / (realSize - _BorderWidth);
                    var w = ((BitmapSource)imageSource).PixelWidth;
                    var barcodeHeight = ((BitmapSource)imageSource).PixelHeight;
                    var barcodeWidth = ((BitmapSource)imageSource).PixelWidth;
                    var pixelOffsetX = (int)Math.Floor(w * ratio * 0.75);
                    if (pixelOffsetX > 0)
                    {
                        var crop = new CroppedBitmap((BitmapSource)imageSource, new Int32Rect(0, 0, barcodeWidth - pixelOffsetX,
                            barcodeHeight));
                        dc.DrawImage(crop, rect);
                    }
                    else
                        dc.DrawImage(_StatusImages[(byte)state], rect);
                    return;
                }
            }

            // Slot fully inside: only clipped to the drawn extent.
            rect.Intersect(new Rect(0, 0, _Size.Width, _Size.Height));
            dc.DrawImage(_StatusImages[(byte)state], rect);
        }

        private void DrawScrollBar(DrawingContext dc)
        {
            // Freezing the shared pen makes it unmodifiable for every later render.
            _ScrollBarBorder.Freeze();
            if (IsVertical)
            {
                // The box sits at the far end of the full region, _ScrollBarSize long, covering
                // any icons there.
                dc.DrawRectangle(_Background, _ScrollBarBorder, new Rect(0, _InfoSize.Height - _ScrollBarSize, _FixedSize, _ScrollBarSize));
            }
            else
            {
                dc.DrawRectangle(_Background, _ScrollBarBorder, new Rect(_InfoSize.Width - _ScrollBarSize, 0,  _ScrollBarSize, _FixedSize));
            }
        }

        #endregion
        #region Private Methods
        /// <summary>
        /// Works out which 1-based items fit in the drawn extent and replaces _JobStatus with the
        /// lockchart's statuses for them.
        /// </summary>
        private void AdjustVisualFragment()
        {
            var visibleItems = 0;
            if (IsVertical)
            {
                // Example: height 300 with _AccessesSize 20 gives 15 slots; FirstItem 10 of 50
                // items gives items 10 to 24.
                visibleItems = (int)Math.Ceiling(_Size.Height / _AccessesSize);
            }
            else
            {
                visibleItems = (int)Math.Ceiling(_Size.Width / _AccessesSize);
            }

            if (visibleItems <= 0)
                return;

            visibleItems = Math.Min(visibleItems, _ItemNumber);
            var lastItem = Math.Min(_FirstItem + visibleItems - 1, _ItemNumber);
            var firstItem = _FirstItem;
            // With an offset the partly hidden item before FirstItem is included, so _JobStatus[0]
            // is that lead item.
            if (_DrawOffset > 0)
                firstItem--;
            if (firstItem > lastItem)
                return;
            // These early returns keep the previous _JobStatus, e.g. FirstItem 1 with an offset
            // gives firstItem 0.
            if (firstItem <= 0)
                return;
            _JobStatus = _Lockchart.AskForStatus(firstItem, lastItem, IsVertical);
        }

        /// <summary>
        /// Slots 1 and 3 use the same image; missing resource keys make FindResource throw.
        /// </summary>
        private void InitializeJobImages()
        {
            _StatusImages[0] = null;
            _StatusImages[1] = (ImageSource)Application.Current.FindResource("ArrowPlus");
            _StatusImages[2] = (ImageSource)Application.Current.FindResource("BarCode");
            _StatusImages[3] = (ImageSource)Application.Current.FindResource("ArrowPlus");
            _StatusImages[4] = (ImageSource)Application.Current.FindResource("ArrowAndState");
            _StatusImages[5] = (ImageSource)Application.Current.FindResource("ArrowOkState");
        }

        /// <summary>
        /// Centres a square of side min(_FixedSize, _AccessesSize) in the slot and insets it by
        /// _BorderWidth on each side. The centring uses integer division: _FixedSize 30 and
        /// _AccessesSize 20 shift it by 5, giving an 8 by 8 rect. The side must be at least twice
        /// _BorderWidth, or Rect rejects the negative size.
        /// </summary>
        private Rect GetSeparatorRect(double x, double y)
        {
            int length;
            double offset, position;
            if (_IsVertical)
            {
                length = Math.Min(_FixedSize, _AccessesSize);
                offset = (_FixedSize - length) / 2;
                position = (_AccessesSize - length) / 2;
                return new Rect(x + offset + _BorderWidth, y + position + _BorderWidth, length - 2 * _BorderWidth, length - 2 * _BorderWidth);
            }
            else
            {
                length = Math.Min(_FixedSize, _AccessesSize);
                offset = (_AccessesSize - length) / 2;
                position = (_FixedSize - length) / 2;
                return new Rect(x + offset + _BorderWidth, y + position + _BorderWidth, length - 2 * _BorderWidth, length - 2 * _BorderWidth);
            }
        }

        /// <summary>
        /// Ignored before Initialize; afterwards the region size is re-read and the strip
        /// refreshed.
        /// </summary>
        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (_Lockchart == null)
                return;
            _InfoSize = _Lockchart.GetLineInfoRegionSize(IsVertical);
            RefreshLineInfo();
        }
        #endregion
    }
}
