/*
 * Draws the lock chart's grid of access cells straight onto a WPF drawing context in OnRender,
 * without using child elements. The owning Lockchart supplies the row and column item lists, the
 * selection state and a two-dimensional AccessTypes array that holds only the visible window of
 * cells. Initialize must run first. After that, FirstColumn, FirstRow and SetZoom each call
 * RefreshAccessesArea, which recomputes the visible size, fetches the visible accesses again and
 * invalidates the visual. The two draw-offset setters call it only when an offset moves to or from
 * zero. Each render paints layers in a fixed order: background highlights, selection fill, grid
 * lines, access symbols and then the selection border, which reuses the bounds that the selection
 * step stored.
 */
using System;
using System.Windows;
using System.Windows.Media;

using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.Lockchart;

using AccessTypes = ElvoTor.DataModel.SubModel.Accesses.AccessTypes;
using Brush = System.Windows.Media.Brush;
using Point = System.Windows.Point;
using AccessType = ElvoTor.Types.Accesses.AccessType;
using Brushes = System.Windows.Media.Brushes;
using CKeys = ElvoTor.Types.CKeys;
using Keys = ElvoTor.Types.Keys;
using Cylinders = ElvoTor.Types.Cylinders;

namespace ElvoTor.CustomControls.Lockchart
{
    /// <summary>
    /// The element has no visual children: everything it shows comes from the DrawingContext calls
    /// below, so any visible change needs InvalidateVisual, called directly or through
    /// RefreshAccessesArea or RedrawAccessesArea.
    /// </summary>
    public class LockchartAccesses : FrameworkElement
    {
        /// <summary>
        /// Size reported by Lockchart.GetAccessesRegionSize. It caps drawAreaSize on each axis, and
        /// DrawBackground fills all of it with the off brush before adding any highlights.
        /// </summary>
        private Size accessesRegionSize;
        /// <summary>
        /// Part of the region that items actually cover: on each axis, the smaller of item count
        /// times accessSize and the region size. For example, 12 columns at 25 px give 300, so a
        /// region 240 wide yields a width of 240. Every draw routine clips against this size, and
        /// nothing is drawn while either side is zero.
        /// </summary>
        private Size drawAreaSize;
        private Lockchart lockchart;
        /// <summary>
        /// Copied from the lockchart's item lists in RefreshAccessesArea and reset to zero there
        /// when the lockchart or a list is null. DrawBackground and LoadVisibleAccesses use these
        /// counts to cap how many cells they touch.
        /// </summary>
        private int horizontalItemCount;
        private int verticalItemCount;
        /// <summary>
        /// Edge length of one cell in pixels. Pixel positions are divided by it to turn them back
        /// into item indices, so it must stay positive once drawing starts.
        /// </summary>
        private int accessSize;
        /// <summary>
        /// Integer half of accessSize, so odd sizes round down (25 gives 12). It marks where a
        /// cell's left half ends and its right half begins.
        /// </summary>
        private int halfAccessSize;
        private SolidColorBrush onOffBrush;
        private SolidColorBrush masterCKeyOnBrush;
        private SolidColorBrush subMasterCKeyOnBrush;
        private SolidColorBrush normalCKeyOnBrush;
        private SolidColorBrush alarmBackgroundBrush;
        private SolidColorBrush brokenLostBackgroundBrush;
        private SolidColorBrush selectionBackgroundBrush;
        private Pen secondaryWhitePen;
        private Pen gridPen;
        /// <summary>
        /// Pixel shift of the grid while a cell is partly scrolled out of view. When it is
        /// non-zero, the grid lines and cells start at offset minus accessSize, and
        /// LoadVisibleAccesses fetches one extra leading column or row to fill the gap.
        /// </summary>
        private double drawHorizontalOffset;
        private double drawVerticalOffset;
        private Pen blackPen;
        private Pen whitePen;
        private Pen selectionBorderPen;
        /// <summary>
        /// Unclipped rectangle of the current selection, written by DrawSelection during each
        /// render and read by DrawSelectionBorder later in the same render. The two calls must
        /// therefore keep their order in DrawAccessesArea.
        /// </summary>
        private Rect? selectionBounds;
        private ImageSource playIcon;
        private SolidColorBrush transparentBrush;
        /// <summary>
        /// Accesses for the loaded window, indexed [column, row] from the first loaded cell. It
        /// starts as an empty array, so DrawAccesses draws nothing until LoadVisibleAccesses has
        /// succeeded once. A failed guard in that method keeps the previous array.
        /// </summary>
        private AccessTypes[,] accesses = new AccessTypes[ 0, 0 ];
        /// <summary>
        /// 1-based positions of the first visible column and row in HorizontalItems and
        /// VerticalItems. The code subtracts 1 wherever it indexes the lists. A value of zero makes
        /// DrawBackground skip its highlights and makes LoadVisibleAccesses load nothing.
        /// </summary>
        private int firstColumn = 1;
        private int firstRow = 1;
        /// <summary>
        /// Starting defaults only; Initialize and SetZoom overwrite both values.
        /// </summary>
        private int borderWidth = 6;
        private double separationWidth = 0.5;
        /// <summary>
        /// The predefined Brushes instances are already frozen, so these brushes can be shared
        /// across renders as they are.
        /// </summary>
        private SolidColorBrush onBrush = Brushes.Black;
        private SolidColorBrush offBrush = Brushes.White;
        private SolidColorBrush disabledBrush = Brushes.LightGray;
        private SolidColorBrush offOnBrush = Brushes.Yellow;

        /// <summary>
        /// Resolves every brush and the icon through Application.Current.FindResource, which throws
        /// when a key is missing. The application's resources must therefore contain all these keys
        /// before the control is created. Pens created here are frozen so WPF can reuse them across
        /// renders without tracking changes. The SizeChanged handler calls into the lockchart, so
        /// Initialize has to supply it before the element is first laid out.
        /// </summary>
        public LockchartAccesses()
        {
            blackPen = new Pen(Brushes.Black, 1);
            whitePen = new Pen(Brushes.White, 1);
            secondaryWhitePen = new Pen(Brushes.White, 1);
            selectionBorderPen = new Pen(Brushes.Red, 2);
            gridPen = new Pen(
                ( SolidColorBrush ) Application.Current.FindResource( "DarkGrayColorBrush" ), 1 );
            alarmBackgroundBrush = ( SolidColorBrush ) Application.Current.FindResource( "AccessBackgroundAlarmColorBrush" );
            onOffBrush = ( SolidColorBrush ) Application.Current.FindResource( "AccessBackgroundOnOffColorBrush" );
            masterCKeyOnBrush = ( SolidColorBrush ) Application.Current.FindResource( "AccessBackgroundMasterCKeyOnColorBrush" );
            subMasterCKeyOnBrush = ( SolidColorBrush ) Application.Current.FindResource( "AccessBackgroundSubMasterCKeyOnColorBrush" );
            normalCKeyOnBrush = ( SolidColorBrush ) Application.Current.FindResource( "AccessBackgroundNormalCKeyOnColorBrush" );
            playIcon = ( ImageSource ) Application.Current.FindResource( "LockchartPlayIcon" );
            brokenLostBackgroundBrush = ( SolidColorBrush ) Application.Current.FindResource( "AccessBackgroundBrokenLostColorBrush" );
            selectionBackgroundBrush = ( SolidColorBrush ) Application.Current.FindResource( "AccessBackgroundSelectionColorBrush" );
            // A default SolidColorBrush, whose color has zero alpha. It fills the outline-only
            // half-cell rectangles in DrawAccesses so that only the pen shows.
            transparentBrush = new SolidColorBrush();
            transparentBrush.Freeze();
            blackPen.Freeze();
            whitePen.Freeze();
            secondaryWhitePen.Freeze();
            gridPen.Freeze();
            selectionBorderPen.Freeze();
            // Each layout size change recomputes the region and reloads the visible cells through
            // OnSizeChanged.
            SizeChanged += OnSizeChanged;
        }

        /// <summary>
        /// The setter returns early when the value is unchanged, so setting the same size does not
        /// fetch the accesses again. Only accessSize is updated here; halfAccessSize is recomputed
        /// in Initialize and SetZoom.
        /// </summary>
        public int AccessesSize
        {
            get => accessSize;
            set
            {
                if(accessSize == value) return;
                accessSize = value;
                RefreshAccessesArea();
            }
        }

        /// <summary>
        /// Changing the first visible column shifts the loaded window, so the setter refreshes: it
        /// fetches a new accesses array and repaints. Setting the same value again does nothing.
        /// </summary>
        public int FirstColumn
        {
            get => firstColumn;
            set
            {
                if(firstColumn == value) return;
                firstColumn = value;
                RefreshAccessesArea();
            }
        }

        /// <summary>
        /// Same rule as FirstColumn, applied to the first visible row.
        /// </summary>
        public int FirstRow
        {
            get => firstRow;
            set
            {
                if(firstRow == value) return;
                firstRow = value;
                RefreshAccessesArea();
            }
        }

        /// <summary>
        /// Read-only views of the scroll offsets. They change only through SetDrawHorizontalOffset
        /// and SetDrawVerticalOffset.
        /// </summary>
        public double DrawHorizontalOffset => drawHorizontalOffset;
		public double DrawVerticalOffset => drawVerticalOffset;

		/// <summary>
		/// Stores the lockchart and the cell geometry and reads the region size once. It neither
		/// loads accesses nor invalidates, so a RefreshAccessesArea call (directly or through a
		/// setter) is needed before anything appears. For example, an accessSize of 30 gives a
		/// halfAccessSize of 15. The integer separationWidth is stored in a double field.
		/// </summary>
		public void Initialize(Lockchart lockchart, int accessSize, int borderWidth, int separationWidth)
        {
            this.lockchart = lockchart;
            this.accessSize = accessSize;
            halfAccessSize = accessSize / 2;
            this.borderWidth = borderWidth;
            this.separationWidth = separationWidth;
            
            accessesRegionSize = this.lockchart.GetAccessesRegionSize();
        }

        /// <summary>
        /// Changes the cell geometry in one step and then refreshes. The refresh is needed because
        /// a different cell size changes how many columns and rows fit, and therefore which
        /// accesses must be loaded.
        /// </summary>
        public void SetZoom(int accessSize, int borderWidth, int separationWidth)
        {
            this.accessSize = accessSize;
            halfAccessSize = accessSize / 2;
            this.borderWidth = borderWidth;
            this.separationWidth = separationWidth;
            
            RefreshAccessesArea();
        }
		 
		/// <summary>
		/// Each null guard returns before drawAreaSize, the cached accesses or the visual are
		/// touched, so the previous drawing stays until a later refresh succeeds. When the
		/// lockchart is present but VerticalItems is null, only the vertical count is reset.
		/// </summary>
		public void RefreshAccessesArea()
        {
            if (lockchart == null)
            {
                verticalItemCount = 0;
                horizontalItemCount = 0;
                return;
            }
            
            if (lockchart.VerticalItems == null)
            {
                verticalItemCount = 0;
                return;
            }
            
            if (lockchart.HorizontalItems == null)
            {
                horizontalItemCount = 0;
                return;
            }

            // The region size is read again on every refresh so that zoom or layout changes on the
            // lockchart side are picked up.
            accessesRegionSize = lockchart.GetAccessesRegionSize();
            verticalItemCount = lockchart.VerticalItems.Count;
            horizontalItemCount = lockchart.HorizontalItems.Count;

            // For example, 40 rows at 25 px need 1000 px. In a region 600 high, the draw height
            // becomes 600; with only 10 rows it would be 250.
            drawAreaSize = new Size( Math.Min( horizontalItemCount * accessSize, accessesRegionSize.Width ),
                Math.Min( verticalItemCount * accessSize, accessesRegionSize.Height ) );

            // Loads first and then invalidates, so the render that follows already sees the new
            // accesses array.
            LoadVisibleAccesses();
            InvalidateVisual();
        }

        /// <summary>
        /// Repaints with the accesses already loaded. Use it when only selection or item status
        /// changed and the visible window stayed the same.
        /// </summary>
        public void RedrawAccessesArea()
        {
            InvalidateVisual();
        }

        /// <summary>
        /// Refreshes only when the offset crosses zero in either direction, because that is what
        /// makes LoadVisibleAccesses add or drop the extra leading column. For example, 0→7
        /// refreshes, 7→12 only stores the value, and 12→0 refreshes again. Between two non-zero
        /// values no repaint is requested here.
        /// </summary>
        public void SetDrawHorizontalOffset(double offset)
        {
            var redraw = false;

            if(offset == 0)
            {
                if(drawHorizontalOffset != 0)
                {
                    redraw = true;
                }
            }

            if(offset != 0 && drawHorizontalOffset == 0)
            {
                redraw = true;
            }

            drawHorizontalOffset = offset;

            if(redraw)
            {
                RefreshAccessesArea();
            }
        }

        /// <summary>
        /// Same zero-crossing rule as the horizontal version, controlling the extra leading row.
        /// </summary>
        public void SetDrawVerticalOffset(double offset)
        {
            var redraw = false;

            if(offset == 0)
            {
                if(drawVerticalOffset != 0)
                {
                    redraw = true;
                }
            }

            if(offset != 0 && drawVerticalOffset == 0)
            {
                redraw = true;
            }

            drawVerticalOffset = offset;

            if(redraw)
            {
                RefreshAccessesArea();
            }
        }

        /// <summary>
        /// WPF calls this after InvalidateVisual. All drawing goes through DrawAccessesArea.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            DrawAccessesArea( drawingContext );
        }

        /// <summary>
        /// Returns without drawing while the draw area is empty on either axis, for example before
        /// the first successful refresh.
        /// </summary>
        private void DrawAccessesArea(DrawingContext drawingContext)
        {
            if (drawAreaSize.Width <= 0)
            {
                return;
            }

            if (drawAreaSize.Height <= 0)
            {
                return;
            }

            // The pen is 1 px wide, so this is 0.5. A guideline at, for example, 25.5 for a 25 px
            // cell lets WPF snap the 1 px lines to device pixels instead of blurring them across
            // two.
            var halfPenWidth = blackPen.Thickness / 2;

            var guidelines = new GuidelineSet();
            guidelines.GuidelinesX.Add( AccessesSize + halfPenWidth );
            guidelines.GuidelinesX.Add( AccessesSize + halfPenWidth );
            guidelines.GuidelinesY.Add( AccessesSize + halfPenWidth );
            guidelines.GuidelinesY.Add( AccessesSize + halfPenWidth );
            drawingContext.PushGuidelineSet( guidelines );

            // The order is significant. The highlights and selection fill go under the grid and
            // symbols, and the border comes last so it stays on top. DrawSelection must also come
            // before DrawSelectionBorder because it sets selectionBounds.
            DrawBackground(drawingContext);
            DrawSelection(drawingContext);
            DrawHorizontalLines(drawingContext);
            DrawVerticalLines(drawingContext);
            DrawAccesses(drawingContext);
            DrawSelectionBorder(drawingContext);
        }

        /// <summary>
        /// Fills the whole region with the off brush and then tints every visible cell whose row
        /// item or column item is broken or lost, or whose cylinder the authenticated CKey cannot
        /// open. To avoid testing every cell, status is worked out once per visible row and once
        /// per visible column, and a cell is tinted when either flag is set. Any exception ends the
        /// pass silently, leaving what was drawn so far.
        /// </summary>
        private void DrawBackground(DrawingContext drawingContext)
        {
            try
            {
                var rect = new Rect( 0, 0, accessesRegionSize.Width, accessesRegionSize.Height );
                drawingContext.DrawRectangle( offBrush, null, rect );

                // Nothing beyond the plain background is drawn while either first index is still
                // zero.
                if ((firstRow == 0) || (firstColumn == 0))
                {
                    return;
                }

                var firstRowIndex = firstRow - 1;
                var firstCol = firstColumn - 1;
                // The number of whole rows that fit, plus two for partial rows at both ends,
                // capped by the items left. For example, with 40 items, firstRow 31, a height of
                // 200 and 25 px cells, 10 items remain and 8 + 2 = 10 fit, giving 10.
                var numberOfRows = Math.Min(verticalItemCount - firstRowIndex, ((int) drawAreaSize.Height / accessSize) + 2);
                var numberOfColumns = Math.Min(horizontalItemCount - firstCol, ((int) drawAreaSize.Width / accessSize) + 2);
                if ((numberOfRows <= 0) || (numberOfColumns <= 0))
                {
                    return;
                }

                // May be null. HasAccess then grants access, so no cell gets the alarm tint.
                var authenticatedCKey = ProgramContext.Current.Authentication.AuthenticatedCKey;
                var verticalItems = lockchart.VerticalItems;
                var horizontalItems = lockchart.HorizontalItems;
                // When Flipped is false, rows hold keys and columns hold cylinders; when it is
                // true, the axes swap. Each branch below casts according to this.
                var flipped = lockchart.Flipped;

                var verticalItemsBroken = new bool[numberOfRows];
                var verticalItemsMatching = new bool[numberOfRows];
                for (var i = 0; i < numberOfRows; i++)
                {
                    var verticalItem = verticalItems[ firstRowIndex + i];
                    // Row keys are either CKey objects or KeyListItemAdapter entries, and each
                    // type has its own status enum to compare against Broken and Lost.
                    if (flipped == false)
                    {
                        if(verticalItem is CKey)
                        {
                            verticalItemsBroken[i] = ((CKey) verticalItem).Status == CKeys.CKeyStatus.Broken ||
                                                     ((CKey) verticalItem).Status == CKeys.CKeyStatus.Lost;
                        }
                        else
                        {
                            verticalItemsBroken[i] = ((KeyListItemAdapter) verticalItem).Status == Keys.KeyStatus.Broken ||
                                                     ((KeyListItemAdapter)verticalItem).Status == Keys.KeyStatus.Lost;
                        }
                    }
                    else
                    {
                        var cylinder = ((CylinderListItemAdapter) verticalItem);
                        if (cylinder.Status == Cylinders.CylinderStatus.Broken || cylinder.Status == Cylinders.CylinderStatus.Lost)
                        {
                            verticalItemsBroken[i] = true;
                            // A broken or lost cylinder skips the CKey check, because the broken
                            // tint takes precedence for the cell anyway.
                            continue;
                        }
                        verticalItemsMatching[i] = IsNotAccessibleByCKey(cylinder, authenticatedCKey);
                    }
                }

                var horizontalItemsBroken = new bool[numberOfColumns];
                var horizontalItemsMatching = new bool[numberOfColumns];
                for (int i = 0; i < numberOfColumns; i++)
                {
                    var horizontalItem = horizontalItems[ firstCol + i];
                    if (flipped == false)
                    {
                        var cylinder = ((CylinderListItemAdapter) horizontalItem);
                        horizontalItemsBroken[ i] = cylinder.Status == Cylinders.CylinderStatus.Broken || cylinder.Status == Cylinders.CylinderStatus.Lost;
                        // The access check runs only on the axis that holds cylinders. In the
                        // flipped branch below, the column matching flags stay false.
                        horizontalItemsMatching[ i] = IsNotAccessibleByCKey(cylinder, authenticatedCKey);
                    }
                    else
                    {
                        if(horizontalItem is CKey)
                        {
                            horizontalItemsBroken[ i] = ((CKey) horizontalItem).Status == CKeys.CKeyStatus.Broken ||
                                                        ((CKey) horizontalItem).Status == CKeys.CKeyStatus.Lost;
                        }
                        else
                        {
                            horizontalItemsBroken[ i] = ((KeyListItemAdapter) horizontalItem).Status == Keys.KeyStatus.Broken ||
                                                        ((KeyListItemAdapter)horizontalItem).Status == Keys.KeyStatus.Lost;
                        }
                    }
                }

                // Positions here start at zero, and the draw offsets are added only when each
                // rectangle is built. A row that starts beyond the draw height ends the loop.
                double position2Y = 0;
                for (var i = 0; i < numberOfRows; i++)
                {
                    if(position2Y > drawAreaSize.Height)
                    {
                        break;
                    }

                    double position2X = 0;
                    for (var j = 0; j < numberOfColumns; j++)
                    {
                        if(position2X > drawAreaSize.Width)
                        {
                            break;
                        }

                        var broken = verticalItemsBroken[ i] || horizontalItemsBroken[ j];
                        var alarmOnLocking = verticalItemsMatching[ i] || horizontalItemsMatching[ j];
                        if(broken || alarmOnLocking)
                        {
                            // A cell that reaches past the bottom edge gets zero height, and one
                            // that reaches past the right edge gets zero width, so the tint never
                            // spills outside the draw area. The bottom check is tested first.
                            if(position2Y + accessSize > drawAreaSize.Height)
                            {
                                rect = new Rect(position2X + DrawHorizontalOffset, position2Y + DrawVerticalOffset, accessSize, 0);
                            }
                            else if(position2X + accessSize > drawAreaSize.Width)
                            {
                                rect = new Rect(position2X + DrawHorizontalOffset, position2Y + DrawVerticalOffset, 0, accessSize);
                            }
                            else
                            {
                                rect = new Rect(position2X + DrawHorizontalOffset, position2Y + DrawVerticalOffset, accessSize, accessSize);
                            }

                            // Broken or lost wins over the CKey alarm when both apply to a cell.
                            drawingContext.DrawRectangle( ( broken ? brokenLostBackgroundBrush : selectionBackgroundBrush ), null, rect );
                        }
                        position2X += accessSize;
                    }

                    position2Y += accessSize;
                }
            }
            catch
            {}
        }

        /// <summary>
        /// Turns the selected row and column into a pixel position relative to the first visible
        /// cell. For example, row index 5 with firstRow 3 gives relRow 3, which is y 75 at 25 px.
        /// An item not found by IndexOf gives -1, which produces a negative position. It stores the
        /// unclipped selection rectangle for the border pass and fills the visible part.
        /// </summary>
        private void DrawSelection(DrawingContext drawingContext)
        {
            var selectedRow = lockchart.VerticalItems.IndexOf(lockchart.SelectedVerticalItem);
            var selectedCol = lockchart.HorizontalItems.IndexOf(lockchart.SelectedHorizontalItem);

            var relRow = selectedRow - (firstRow - 1);
            double position2X = (selectedCol - (firstColumn - 1)) * accessSize;
            double position2Y = relRow * accessSize;

            if(DrawHorizontalOffset != 0)
            {
                position2X += DrawHorizontalOffset;
            }

            if(DrawVerticalOffset != 0)
            {
                position2Y += DrawVerticalOffset;
            }

            // The selection covers the cells between the lockchart's first and last positions,
            // inclusive. Equal positions give a length of 1, a single cell.
            var xLength = Math.Abs(lockchart.LastHorizontalItemXPos - lockchart.FirstHorizontalItemXPos) + 1;
            var yLength = Math.Abs(lockchart.LastVerticalItemYPos - lockchart.FirstVerticalItemYPos) + 1;

            // An inverted selection extends left or up from the anchor cell, so the origin moves
            // back by length - 1 cells. For example, a length of 3 at 25 px moves it back by 50
            // px.
            if(lockchart.HorizontalInvertedSelection)
            {
                position2X -= accessSize * (xLength - 1);
            }

            if(lockchart.VerticalInvertedSelection)
            {
                position2Y -= accessSize * (yLength - 1);
            }

            // At least part of the anchor cell is below and to the right of the draw origin.
            if(position2X + accessSize > 0 && position2Y + accessSize > 0)
            {
                selectionBounds = new Rect(position2X, position2Y, accessSize * Math.Max( xLength, 1),
                    accessSize * Math.Max( yLength, 1 ));
                var selectionRange = selectionBounds.Value;
                // Clamps both corners into the draw area, so the fill covers only the visible part
                // of the selection.
                var selectionRect = new Rect(new Point(Math.Max(0, Math.Min(selectionRange.Left, drawAreaSize.Width)), 
                        Math.Max(0, Math.Min(selectionRange.Top, drawAreaSize.Height))), 
                    new Point(Math.Min(Math.Max(0, selectionRange.Right), drawAreaSize.Width), 
                        Math.Min(Math.Max(0, selectionRange.Bottom), drawAreaSize.Height)));

                // When the view is scrolled and the anchor starts above or left of the origin,
                // only the visible slice of that cell is used, which is offset pixels wide or
                // high.
                double width = accessSize * Math.Max( xLength, 1 );
                if(drawHorizontalOffset != 0 && position2X < 0)
                {
                    width = drawHorizontalOffset;
                }

                double height = accessSize * Math.Max( yLength, 1 );
                if(drawVerticalOffset != 0 && position2Y < 0)
                {
                    height = drawVerticalOffset;
                }

                position2X = Math.Max( position2X, 0 );
                position2Y = Math.Max( position2Y, 0 );

                // For a single selected cell, two strips are filled: the column from the top edge
                // down to the cell and the row from the left edge across to the cell. Both strips
                // are clipped to the draw area.
                var columnAtBeginning = new Rect( position2X, 0, width, position2Y + height );
                columnAtBeginning.Intersect( new Rect( 0, 0, drawAreaSize.Width, drawAreaSize.Height ) );
                if(yLength == 1 && xLength == 1)
                {
                    drawingContext.DrawRectangle(alarmBackgroundBrush, null, columnAtBeginning );
                }

                var rowAtBeginning = new Rect( 0, position2Y, position2X + width, height );
                rowAtBeginning.Intersect( new Rect( 0, 0, drawAreaSize.Width, drawAreaSize.Height ) );
                if ( yLength == 1 && xLength == 1 )
                {
                    drawingContext.DrawRectangle( alarmBackgroundBrush, null, rowAtBeginning );
                }
                else
                {
                    // A multi-cell selection fills only its own clipped rectangle.
                    drawingContext.DrawRectangle( alarmBackgroundBrush, null, selectionRect );
                }
            }
            else
            {
                // The anchor cell lies entirely left of or above the origin, but the span may
                // still reach into view. For example, x = -50 with 3 cells at 25 px has a right
                // edge of 25, so the clamped fill covers 0..25. A span that is wholly off-screen
                // clamps to zero width or height.
                selectionBounds = new Rect( position2X, position2Y, accessSize * Math.Max( xLength, 1 ),
                    accessSize * Math.Max( yLength, 1 ) );
                var selectionRange = selectionBounds.Value;
                var selectionRect = new Rect( new Point( Math.Max( 0, Math.Min( selectionRange.Left, drawAreaSize.Width ) ),
                        Math.Max( 0, Math.Min( selectionRange.Top, drawAreaSize.Height ) ) ),
                    new Point( Math.Min( Math.Max( 0, selectionRange.Right ), drawAreaSize.Width ),
                        Math.Min( Math.Max( 0, selectionRange.Bottom ), drawAreaSize.Height ) ) );
                drawingContext.DrawRectangle( alarmBackgroundBrush, null, selectionRect );
            }
        }

        /// <summary>
        /// Draws the four edges of selectionBounds in the 2 px red pen. Each edge is drawn only
        /// when its own coordinate lies inside the draw area and its perpendicular span overlaps
        /// the area. The endpoints are clamped, so a selection that is partly scrolled out loses
        /// just its hidden edges. Nothing is drawn before DrawSelection has stored a rectangle.
        /// </summary>
        private void DrawSelectionBorder(DrawingContext drawingContext)
        {
            if (!selectionBounds.HasValue)
            {
                return;
            }

            var borderRect = selectionBounds.Value;
            if(borderRect.Left >= 0)
            {
                if(borderRect.Left <= drawAreaSize.Width)
                {
                    if(borderRect.Top < drawAreaSize.Height)
                    {
                        if (borderRect.Bottom >= 0)
                        {
                            drawingContext.DrawLine(selectionBorderPen, new Point(borderRect.Left, Math.Max(0, borderRect.Top)), new Point(borderRect.Left, Math.Min(borderRect.Bottom, drawAreaSize.Height)));
                        }
                    }
                }
            }

            if(borderRect.Right >= 0)
            {
                if(borderRect.Right <= drawAreaSize.Width)
                {
                    if(borderRect.Top < drawAreaSize.Height)
                    {
                        if (borderRect.Bottom >= 0)
                        {
                            drawingContext.DrawLine(selectionBorderPen, new Point(borderRect.Right, Math.Max(0, borderRect.Top)), new Point(borderRect.Right, Math.Min(borderRect.Bottom, drawAreaSize.Height)));
                        }
                    }
                }
            }

            if(borderRect.Top >= 0)
            {
                if(borderRect.Top <= drawAreaSize.Height)
                {
                    if(borderRect.Left <= drawAreaSize.Width)
                    {
                        if (borderRect.Right >= 0)
                        {
                            drawingContext.DrawLine(selectionBorderPen, new Point(Math.Max(0, borderRect.Left), borderRect.Top), new Point(Math.Min(borderRect.Right, drawAreaSize.Width), borderRect.Top));
                        }
                    }
                }
            }

            if(borderRect.Bottom >= 0)
            {
                if(borderRect.Bottom <= drawAreaSize.Height)
                {
                    if(borderRect.Left <= drawAreaSize.Width)
                    {
                        if (borderRect.Right >= 0)
                        {
                            drawingContext.DrawLine(selectionBorderPen, new Point(Math.Max(0, borderRect.Left), borderRect.Bottom), new Point(Math.Min(borderRect.Right, drawAreaSize.Width), borderRect.Bottom));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// With no offset, lines start at accessSize. With one, the start reduces to accessSize -
        /// (accessSize - offset), which is the offset itself. For example, an offset of 10 at 25 px
        /// gives lines at 10, 35, 60 and so on up to the draw height. No line is drawn at y 0.
        /// </summary>
        private void DrawHorizontalLines(DrawingContext drawingContext)
        {
            double offset = accessSize;

            if(DrawVerticalOffset != 0)
            {
                offset -= accessSize - DrawVerticalOffset;
            }

            while(offset <= drawAreaSize.Height)
            {
                drawingContext.DrawLine(gridPen, new Point(0, offset), new Point(drawAreaSize.Width, offset));
                offset += accessSize;
            }
        }

        /// <summary>
        /// Same stepping as the horizontal lines, applied along x with the horizontal offset.
        /// </summary>
        private void DrawVerticalLines(DrawingContext drawingContext)
        {
            double offset = accessSize;

            if(DrawHorizontalOffset != 0)
            {
                offset -= accessSize - DrawHorizontalOffset;
            }

            while(offset <= drawAreaSize.Width)
            {
                drawingContext.DrawLine(gridPen, new Point(offset, 0), new Point(offset, drawAreaSize.Height));
                offset += accessSize;
            }
        }

        /// <summary>
        /// Walks the loaded accesses column by column and draws each non-empty cell at its pixel
        /// position. A scroll offset moves the start to offset - accessSize, so the extra leading
        /// cell shows only partly. For example, an offset of 10 at 25 px puts it at -15, covering
        /// -15..10. Columns or rows beyond the loaded array or the draw area are skipped.
        /// </summary>
        private void DrawAccesses(DrawingContext drawingContext)
        {
            var arrayPositionX = 0;
            var arrayPositionY = 0;
            var arrayWidth = accesses.GetLength(0);
            var arrayHeight = accesses.GetLength(1);
            double position2X = 0;
            if(DrawHorizontalOffset != 0)
            {
                position2X -= accessSize - DrawHorizontalOffset;
            }

            double position2Y = 0;
            if(DrawVerticalOffset != 0)
            {
                position2Y -= accessSize - DrawVerticalOffset;
            }

            var resetY = position2Y;
            var lockchartIsNotCKeyList = false;

            // The data context's type name decides whether empty cells get cylinder outlines. When
            // the data context is null, no outlines are drawn.
            if(lockchart.DataContext != null)
            {
                var dataContext = lockchart.DataContext.GetType().Name;
                lockchartIsNotCKeyList = dataContext != "CKeyListItemAdapter" &&
                                 dataContext != "CylinderSmartFormatWizard";
            }

            while(position2X < drawAreaSize.Width && arrayPositionX < arrayWidth)
            {
                while(position2Y < drawAreaSize.Height && arrayPositionY < arrayHeight)
                {
                    var element = accesses[ arrayPositionX, arrayPositionY];
                        
                    if (element.IsEmpty() == false)
                    {
                        DrawAccess(drawingContext, element, position2X, position2Y);
                    }
                    else if (lockchartIsNotCKeyList)
                    {
                        // For an empty cell, finds the cylinder on the cylinder axis by turning
                        // its pixel position back into a list index. For example, y 50 at 25 px is
                        // relative row 2, which is list index 5 when firstRow is 4. It then
                        // outlines the half or halves that match the cylinder type.
                        var cylinderType = CylinderListItemTypeType.None;

                        if(lockchart.Flipped)
                        {
                            if(position2Y == 0)
                            {
                                cylinderType = ((CylinderListItemAdapter) lockchart.VerticalItems[(firstRow - 1)]).Type;
                            }
                            else
                            {
                                cylinderType = ((CylinderListItemAdapter) lockchart.VerticalItems[ (((int) position2Y / accessSize) + (firstRow - 1))]).Type;
                            }
                        }
                        else
                        {
                            if(position2X == 0)
                            {
                                cylinderType = ((CylinderListItemAdapter) lockchart.HorizontalItems[ (firstColumn - 1)]).Type;
                            }
                            else
                            {
                                cylinderType = ((CylinderListItemAdapter) lockchart.HorizontalItems[ (((int) position2X / accessSize) + (firstColumn - 1))]).Type;
                            }
                        }

                        // EM outlines the left half, ME the right half, and EE or G both halves.
                        // Any other type leaves the empty cell blank.
                        if(cylinderType == CylinderListItemTypeType.EM)
                        {
                            drawingContext.DrawRectangle( transparentBrush, blackPen, GetLeftAccessRect( position2X, position2Y ) );
                        }
                        else if(cylinderType == CylinderListItemTypeType.ME)
                        {
                            drawingContext.DrawRectangle( transparentBrush, blackPen, GetRightAccessRect( position2X, position2Y ) );
                        }
                        else if ( cylinderType == CylinderListItemTypeType.EE || cylinderType == CylinderListItemTypeType.G )
                        {
                            drawingContext.DrawRectangle( transparentBrush, blackPen, GetLeftAccessRect( position2X, position2Y ) );
                            drawingContext.DrawRectangle( transparentBrush, blackPen, GetRightAccessRect( position2X, position2Y ) );
                        }
                    }
                    position2Y += accessSize;
                    arrayPositionY++;
                }

                // After each column, y returns to the offset start and the row index to zero
                // before the next column is drawn.
                position2Y = resetY;
                arrayPositionY = 0;
                position2X += accessSize;
                arrayPositionX++;
            }
        }

        /// <summary>
        /// A single access fills the whole inset cell. Its look comes from A, and B is used only
        /// when A is None. Otherwise A is drawn in the left half and B in the right half, with
        /// smaller symbols. Each rectangle is intersected with the draw area first, so cells
        /// hanging off an edge are cut rather than drawn outside.
        /// </summary>
        private void DrawAccess(DrawingContext drawingContext, AccessTypes accessTypes, double positionX, double positionY)
        {
            var accessTypeA = accessTypes.A;
            var accessTypeB = accessTypes.B;

            if (accessTypes.IsEmpty())
            {
                return;
            }

            Rect accessRect;
            var isSingle = accessTypes.IsSingle();
            if(isSingle)
            {
                accessRect = GetFullAccessRect(positionX, positionY);
                accessRect.Intersect( new Rect( 0, 0, drawAreaSize.Width, drawAreaSize.Height ) );

                switch(accessTypeA)
                {
                    case AccessType.OFF:
                    case AccessType.OFF_OFF:
                        drawingContext.DrawRectangle( offBrush, blackPen, accessRect);
                        break;
                    case AccessType.ON:
                    case AccessType.ON_ON:
                        drawingContext.DrawRectangle( onBrush, blackPen, accessRect);
                        break;
                    case AccessType.Disabled:
                        drawingContext.DrawRectangle( disabledBrush, blackPen, accessRect);
                        break;
                    case AccessType.OFF_ON:
                        drawingContext.DrawRectangle( offOnBrush, blackPen, accessRect);
                        break;
                    case AccessType.ON_OFF:
                        drawingContext.DrawRectangle( onOffBrush, blackPen, accessRect);
                        break;
                    case AccessType.Plus:
                    case AccessType.OFF_Plus:
                    case AccessType.ON_Plus:
                    case AccessType.Plus_OFF:
                    case AccessType.Plus_ON:
                    case AccessType.Plus_Plus:
                    case AccessType.SetTimeON:
                    case AccessType.SetTimeOFF:
                    case AccessType.SetTimeONOFF:
                        drawingContext.DrawRectangle( offBrush, blackPen, accessRect);
                        DrawPlus(drawingContext, accessRect);
                        break;
                    case AccessType.Minus:
                    case AccessType.Minus_Minus:
                    case AccessType.OFF_Minus:
                    case AccessType.ON_Minus:
                    case AccessType.Minus_OFF:
                    case AccessType.Minus_ON:
                        drawingContext.DrawRectangle( offBrush, blackPen, accessRect);
                        DrawMinus(drawingContext, accessRect);
                        break;
                    case AccessType.Minus_Plus:
                    case AccessType.Plus_Minus:
                    case AccessType.Plus_LOT:
                    case AccessType.Plus_LOTMinus:
                        drawingContext.DrawRectangle( offBrush, blackPen, accessRect);
                        DrawPlayIcon(drawingContext, accessRect, isSingle);
                        break;
                    case AccessType.LOT:
                    case AccessType.OFF_LOT:
                    case AccessType.ON_LOT:
                    case AccessType.Minus_LOT:
                        drawingContext.DrawRectangle( offBrush, blackPen, accessRect);
                        DrawLot(drawingContext, accessRect);
                        break;
                    case AccessType.LOTMinus:
                    case AccessType.OFF_LOTMinus:
                    case AccessType.ON_LOTMinus:
                    case AccessType.Minus_LOTMinus:
                        drawingContext.DrawRectangle( offBrush, blackPen, accessRect);
                        DrawLotMinus(drawingContext, accessRect);
                        break;
                    case AccessType.MasterCKeyON:
                        drawingContext.DrawRectangle( masterCKeyOnBrush, blackPen, accessRect);
                        break;
                    case AccessType.SubMasterCKeyON:
                        drawingContext.DrawRectangle( subMasterCKeyOnBrush, blackPen, accessRect);
                        break;
                    case AccessType.NormalCKeyON:
                        drawingContext.DrawRectangle( normalCKeyOnBrush, blackPen, accessRect);
                        break;
                    case AccessType.CKeyOFF:
                        // CKeyOFF draws only the black outline; the null brush leaves the
                        // background showing through.
                        drawingContext.DrawRectangle( null, blackPen, accessRect);
                        break;
                    case AccessType.None:
                        switch(accessTypeB)
                        {
                            case AccessType.OFF:
                            case AccessType.OFF_OFF:
                                drawingContext.DrawRectangle( offBrush, blackPen, accessRect);
                                break;
                            case AccessType.ON:
                            case AccessType.ON_ON:
                                drawingContext.DrawRectangle( onBrush, blackPen, accessRect);
                                break;
                            case AccessType.Disabled:
                                drawingContext.DrawRectangle( disabledBrush, blackPen, accessRect);
                                break;
                            case AccessType.OFF_ON:
                                drawingContext.DrawRectangle( offOnBrush, blackPen, accessRect);
                                break;
                            case AccessType.ON_OFF:
                                drawingContext.DrawRectangle( onOffBrush, blackPen, accessRect);
                                break;
                            case AccessType.Plus:
                            case AccessType.OFF_Plus:
                            case AccessType.ON_Plus:
                            case AccessType.Plus_OFF:
                            case AccessType.Plus_ON:
                            case AccessType.Plus_Plus:
                                drawingContext.DrawRectangle( offBrush, blackPen, accessRect);
                                DrawPlus(drawingContext, accessRect);
                                break;
                            case AccessType.Minus:
                            case AccessType.OFF_Minus:
                            case AccessType.ON_Minus:
                            case AccessType.Minus_OFF:
                            case AccessType.Minus_ON:
                            case AccessType.Minus_Minus:
                                drawingContext.DrawRectangle( offBrush, blackPen, accessRect);
                                DrawMinus(drawingContext, accessRect);
                                break;
                            case AccessType.Minus_Plus:
                            case AccessType.Plus_Minus:
                                drawingContext.DrawRectangle( offBrush, blackPen, accessRect);
                                DrawPlayIcon(drawingContext, accessRect, isSingle);
                                break;
                            case AccessType.MasterCKeyON:
                                drawingContext.DrawRectangle( masterCKeyOnBrush, blackPen, accessRect);
                                break;
                            case AccessType.SubMasterCKeyON:
                                drawingContext.DrawRectangle( subMasterCKeyOnBrush, blackPen, accessRect);
                                break;
                            case AccessType.NormalCKeyON:
                                drawingContext.DrawRectangle( normalCKeyOnBrush, blackPen, accessRect);
                                break;
                        }
                        break;
                }
            }
            else
            {
                AccessType accessType = AccessType.None;

                // Pass 1 draws side A into the left half and pass 2 draws side B into the right
                // half. The extra lines drawn in pass 2 depend on A, so A must be drawn first.
                for(var i = 1; i <= 2; i++)
                {
                    if(i == 1)
                    {
                        accessType = accessTypeA;
                        accessRect = GetLeftAccessRect(positionX, positionY);
                    }
                    else
                    {
                        accessType = accessTypeB;
                        accessRect = GetRightAccessRect(positionX, positionY);
                    }

                    accessRect.Intersect( new Rect( 0, 0, drawAreaSize.Width, drawAreaSize.Height ) );

                    switch(accessType)
                    {
                        case AccessType.OFF:
                        case AccessType.OFF_OFF:
                            drawingContext.DrawRectangle( offBrush, blackPen, accessRect);
                            break;
                        case AccessType.ON:
                        case AccessType.ON_ON:
                            drawingContext.DrawRectangle( onBrush, blackPen, accessRect);

                            if(i == 2)
                            {
                                // When both halves are dark, a white line down the left edge of
                                // the right half draws over the black outline where the halves
                                // meet.
                                if(accessTypeA == AccessType.ON || accessTypeA == AccessType.OFF_ON || accessTypeA == AccessType.ON_ON)
                                {
                                    drawingContext.DrawLine(whitePen, new Point(accessRect.Left, accessRect.Top), new Point(accessRect.Left, accessRect.Bottom));
                                }
                            }
                            break;
                        case AccessType.Disabled:
                            drawingContext.DrawRectangle( disabledBrush, blackPen, accessRect);

                            // Two disabled halves get a black line at the same place instead.
                            if((i == 2) && (accessTypeA == AccessType.Disabled))
                            {
                                drawingContext.DrawLine(blackPen, new Point(accessRect.Left, accessRect.Top), new Point(accessRect.Left, accessRect.Bottom));
                            }
                            break;
                        case AccessType.OFF_ON:
                            drawingContext.DrawRectangle( offOnBrush, blackPen, accessRect);
                            break;
                        case AccessType.ON_OFF:
                            drawingContext.DrawRectangle( onOffBrush, blackPen, accessRect);
                            break;
                        case AccessType.Plus:
                        case AccessType.OFF_Plus:
                        case AccessType.ON_Plus:
                        case AccessType.Plus_OFF:
                        case AccessType.Plus_ON:
                        case AccessType.SetTimeON:
                        case AccessType.SetTimeOFF:
                        case AccessType.SetTimeONOFF:
                            drawingContext.DrawRectangle( offBrush, blackPen, accessRect);
                            DrawSmallPlus(drawingContext, accessRect);
                            break;
                        case AccessType.Minus:
                        case AccessType.Minus_Minus:
                        case AccessType.OFF_Minus:
                        case AccessType.ON_Minus:
                        case AccessType.Minus_OFF:
                        case AccessType.Minus_ON:
                            drawingContext.DrawRectangle( offBrush, blackPen, accessRect);
                            DrawMinus(drawingContext, accessRect);
                            break;
                        case AccessType.Minus_Plus:
                        case AccessType.Plus_Minus:
                        case AccessType.Plus_LOT:
                        case AccessType.Plus_LOTMinus:
                            drawingContext.DrawRectangle( offBrush, blackPen, accessRect);
                            DrawHalfPlayIcon(drawingContext, accessRect, isSingle);
                            break;
                        case AccessType.LOT:
                        case AccessType.OFF_LOT:
                        case AccessType.ON_LOT:
                        case AccessType.Minus_LOT:
                            drawingContext.DrawRectangle( offBrush, blackPen, accessRect);
                            DrawHalfLot(drawingContext, accessRect);
                            break;
                        case AccessType.LOTMinus:
                        case AccessType.OFF_LOTMinus:
                        case AccessType.ON_LOTMinus:
                        case AccessType.Minus_LOTMinus:
                            drawingContext.DrawRectangle( offBrush, blackPen, accessRect);
                            DrawHalfLotMinus(drawingContext, accessRect);
                            break;
                        case AccessType.MasterCKeyON:
                            drawingContext.DrawRectangle( masterCKeyOnBrush, blackPen, accessRect);
                            break;
                        case AccessType.SubMasterCKeyON:
                            drawingContext.DrawRectangle( subMasterCKeyOnBrush, blackPen, accessRect);
                            break;
                        case AccessType.NormalCKeyON:
                            drawingContext.DrawRectangle( normalCKeyOnBrush, blackPen, accessRect);

                            if((i == 2) && (accessTypeA == AccessType.NormalCKeyON))
                            {
                                drawingContext.DrawLine(whitePen, new Point(accessRect.Left, accessRect.Top), new Point(accessRect.Left, accessRect.Bottom));
                            }
                            break;
                        // In a split cell, CKeyOFF is outlined only outside a CKeyListItemAdapter
                        // context and only when the cylinder for this column (or this row when
                        // flipped) is EE or G. The index comes from the pixel position, as in
                        // DrawAccesses.
                        case AccessType.CKeyOFF:
                            if(lockchart.DataContext.GetType().Name != "CKeyListItemAdapter")
                            {
                                if(lockchart.Flipped == false)
                                {
                                    if(positionX == 0)
                                    {
                                        var cylItemType = ((CylinderListItemAdapter) lockchart.HorizontalItems[ (firstColumn - 1)]).Type;

                                        if(cylItemType == CylinderListItemTypeType.EE)
                                        {
                                            drawingContext.DrawRectangle( new SolidColorBrush(), blackPen, accessRect);
                                        }

                                        if(cylItemType == CylinderListItemTypeType.G)
                                        {
                                            drawingContext.DrawRectangle( new SolidColorBrush(), blackPen, accessRect);
                                        }
                                    }
                                    else
                                    {
                                        var cylItemType = ((CylinderListItemAdapter) lockchart.HorizontalItems[ (((int) positionX / accessSize) + (firstColumn - 1))]).Type;

                                        if(cylItemType == CylinderListItemTypeType.EE)
                                        {
                                            drawingContext.DrawRectangle( new SolidColorBrush(), blackPen, accessRect);
                                        }
                                        else if(cylItemType == CylinderListItemTypeType.G)
                                        {
                                            drawingContext.DrawRectangle( new SolidColorBrush(), blackPen, accessRect);
                                        }
                                    }
                                }
                                else
                                {
                                    if(positionY == 0)
                                    {
                                        var cylItemType = ((CylinderListItemAdapter) lockchart.VerticalItems[(firstRow - 1)]).Type;

                                        if(cylItemType == CylinderListItemTypeType.EE)
                                        {
                                            drawingContext.DrawRectangle( new SolidColorBrush(), blackPen, accessRect);
                                        }

                                        if(cylItemType == CylinderListItemTypeType.G)
                                        {
                                            drawingContext.DrawRectangle( new SolidColorBrush(), blackPen, accessRect);
                                        }
                                    }
                                    else
                                    {
                                        var cylItemType = ((CylinderListItemAdapter) lockchart.VerticalItems[ (((int) positionY / accessSize) + (firstRow - 1))]).Type;

                                        if(cylItemType == CylinderListItemTypeType.EE)
                                        {
                                            drawingContext.DrawRectangle( new SolidColorBrush(), blackPen, accessRect);
                                        }
                                        else if(cylItemType == CylinderListItemTypeType.G)
                                        {
                                            drawingContext.DrawRectangle( new SolidColorBrush(), blackPen, accessRect);
                                        }
                                    }

                                }
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// A horizontal bar through the middle, inset 20% of the width on each side. For example, a
        /// rect 13 wide at x 6 gives a bar from 8.6 to 16.4.
        /// </summary>
        private void DrawMinus(DrawingContext drawingContext, Rect rect)
        {
            var centerY = rect.Top + (rect.Height / 2);
            var leftX = rect.Left + (rect.Width * 0.2);
            var rightX = rect.Right - (rect.Width * 0.2);
            drawingContext.DrawLine(blackPen, new Point(leftX, centerY), new Point(rightX, centerY));
        }

        /// <summary>
        /// Two crossing bars, each spanning the middle 60% of the rectangle's width or height.
        /// </summary>
        private void DrawPlus(DrawingContext drawingContext, Rect rect)
        {
            var centerY = rect.Top + (rect.Height / 2);
            var leftX = rect.Left + (rect.Width * 0.2);
            var rightX = rect.Right - (rect.Width * 0.2);
            var centerX = rect.Left + (rect.Width / 2);
            var topY = rect.Top + (rect.Height * 0.2);
            var bottomY = rect.Bottom - (rect.Height * 0.2);
            drawingContext.DrawLine(blackPen, new Point(leftX, centerY), new Point(rightX, centerY));
            drawingContext.DrawLine(blackPen, new Point(centerX, topY), new Point(centerX, bottomY));
        }

        /// <summary>
        /// Matches DrawPlus horizontally, but the vertical bar is trimmed 30% at the top and
        /// bottom, so it spans 40% of the height instead of 60%.
        /// </summary>
        private void DrawSmallPlus(DrawingContext drawingContext, Rect rect)
        {
            var centerY = rect.Top + (rect.Height / 2);
            var leftX = rect.Left + (rect.Width * 0.2);
            var rightX = rect.Right - (rect.Width * 0.2);
            var centerX = rect.Left + (rect.Width / 2);
            var topY = rect.Top + (rect.Height * 0.3);
            var bottomY = rect.Bottom - (rect.Height * 0.3);
            drawingContext.DrawLine(blackPen, new Point(leftX, centerY), new Point(rightX, centerY));
            drawingContext.DrawLine(blackPen, new Point(centerX, topY), new Point(centerX, bottomY));
        }

        /// <summary>
        /// Handles only cell sizes 20, 25, 30, 35 and 40; any other size draws no icon. A cell
        /// clipped to y 0 gets a vertical shift computed from the scroll offset. For example, size
        /// 25 with a vertical offset of 5 gives 11 - (5 - 11) = 17, so the icon is placed 17 px
        /// above the rect. Split cells shift further left than single ones.
        /// </summary>
        private void DrawPlayIcon(DrawingContext drawingContext, Rect rect, bool isSingle)
        {
            var fontSize = Math.Min(15, accessSize);

            if(playIcon == null)
            {
                return;
            }

            var offset = 0;

            switch(accessSize)
            {
                case 20:
                    if(rect.Y == 0)
                    {
                        offset = 8 - (Convert.ToInt32(drawVerticalOffset) - 8);
                    }
                    else
                    {
                        offset = 3;
                    }

                    if(isSingle)
                    {
                        drawingContext.DrawImage(playIcon, GetIconRect(rect.X - 1, rect.Y - offset));
                    }
                    else
                    {
                        drawingContext.DrawImage(playIcon, GetIconRect(rect.X - 4, rect.Y - offset));
                    }
                    break;
                case 25:
                    if(rect.Y == 0)
                    {
                        offset = 11 - (Convert.ToInt32(drawVerticalOffset) - 11);
                    }
                    else
                    {
                        offset = 3;
                    }

                    if(isSingle)
                    {
                        drawingContext.DrawImage(playIcon, GetIconRect(rect.X - 2, rect.Y - offset));
                    }
                    else
                    {
                        drawingContext.DrawImage(playIcon, GetIconRect(rect.X - 6, rect.Y - offset));
                    }
                    break;
                case 30:
                    if(rect.Y == 0)
                    {
                        offset = 13 - (Convert.ToInt32(drawVerticalOffset) - 13);
                    }
                    else
                    {
                        offset = 3;
                    }

                    if(isSingle)
                    {
                        drawingContext.DrawImage(playIcon, GetIconRect(rect.X - 3, rect.Y - offset));
                    }
                    else
                    {
                        drawingContext.DrawImage(playIcon, GetIconRect(rect.X - 7, rect.Y - offset));
                    }
                    break;
                case 35:
                    if(rect.Y == 0)
                    {
                        offset = 16 - (Convert.ToInt32(drawVerticalOffset) - 16);
                    }
                    else
                    {
                        offset = 4;
                    }

                    if(isSingle)
                    {
                        drawingContext.DrawImage(playIcon, GetIconRect(rect.X - 5, rect.Y - offset));
                    }
                    else
                    {
                        drawingContext.DrawImage(playIcon, GetIconRect(rect.X - 10, rect.Y - offset));
                    }
                    break;
                case 40:
                    if(rect.Y == 0)
                    {
                        offset = 18 - (Convert.ToInt32(drawVerticalOffset) - 18);
                    }
                    else
                    {
                        offset = 4;
                    }

                    if(isSingle)
                    {
                        drawingContext.DrawImage(playIcon, GetIconRect(rect.X - 5, rect.Y - offset));
                    }
                    else
                    {
                        drawingContext.DrawImage(playIcon, GetIconRect(rect.X - 11, rect.Y - offset));
                    }
                    break;
            }
        }

        /// <summary>
        /// Reuses the full icon routine. With isSingle false it picks the larger left shift for
        /// split cells.
        /// </summary>
        private void DrawHalfPlayIcon(DrawingContext drawingContext, Rect rect, bool isSingle)
        {
            DrawPlayIcon(drawingContext, rect, isSingle);
        }

        /// <summary>
        /// A six-armed star in the upper half: a vertical and two diagonals between 10% and 50% of
        /// the height, crossed by a horizontal at 30%, which is the star's centre. Below it sits a
        /// separate horizontal bar at 75% of the height.
        /// </summary>
        private void DrawLotMinus(DrawingContext drawingContext, Rect rect)
        {
            var y = rect.Top + (rect.Height * 0.3);
            var leftX = rect.Left + (rect.Width * 0.3);
            var rightX = rect.Right - (rect.Width * 0.3);

            drawingContext.DrawLine(blackPen, new Point(leftX, y), new Point(rightX, y));

            var x = rect.Left + (rect.Width / 2);
            var topLeftX = rect.Left + (rect.Width * 0.3);
            var topRightX = rect.Right - (rect.Width * 0.3);
            var topY = rect.Top + (rect.Height * 0.1);
            var bottomY = rect.Bottom - (rect.Height * 0.5);
            drawingContext.DrawLine(blackPen, new Point(x, topY), new Point(x, bottomY));
            drawingContext.DrawLine(blackPen, new Point(topLeftX, topY), new Point(topRightX, bottomY));
            drawingContext.DrawLine(blackPen, new Point(topLeftX, bottomY), new Point(topRightX, topY));
            var offsetY = rect.Bottom - (rect.Height / 4);
            drawingContext.DrawLine(blackPen, new Point(leftX, offsetY), new Point(rightX, offsetY));
        }

        /// <summary>
        /// The half-cell version: the star spans 10% to 40% of the height with its horizontal bar
        /// at the centre, 25%. The horizontal bars are wider (60%) than the diagonals (40%).
        /// </summary>
        private void DrawHalfLotMinus(DrawingContext drawingContext, Rect rect)
        {
            var y = rect.Top + (rect.Height / 4);
            var leftX = rect.Left + (rect.Width * 0.2);
            var rightX = rect.Right - (rect.Width * 0.2);

            drawingContext.DrawLine(blackPen, new Point(leftX, y), new Point(rightX, y));

            var x = rect.Left + (rect.Width / 2);
            var topLeftX = rect.Left + (rect.Width * 0.3);
            var topRightX = rect.Right - (rect.Width * 0.3);
            var topY = rect.Top + (rect.Height * 0.1);
            var bottomY = rect.Bottom - (rect.Height * 0.6);
            drawingContext.DrawLine(blackPen, new Point(x, topY), new Point(x, bottomY));
            drawingContext.DrawLine(blackPen, new Point(topLeftX, topY), new Point(topRightX, bottomY));
            drawingContext.DrawLine(blackPen, new Point(topLeftX, bottomY), new Point(topRightX, topY));
            var offsetY = rect.Bottom - (rect.Height / 4);
            drawingContext.DrawLine(blackPen, new Point(leftX, offsetY), new Point(rightX, offsetY));
        }

        /// <summary>
        /// A centred six-armed star: horizontal, vertical and two diagonals, each within the middle
        /// 60% of the rectangle.
        /// </summary>
        private void DrawLot(DrawingContext drawingContext, Rect rect)
        {
            var centerY = rect.Top + (rect.Height / 2);
            var leftX = rect.Left + (rect.Width * 0.2);
            var rightX = rect.Right - (rect.Width * 0.2);
            drawingContext.DrawLine(blackPen, new Point(leftX, centerY), new Point(rightX, centerY));
            var centerX = rect.Left + (rect.Width / 2);
            var topY = rect.Top + (rect.Height * 0.2);
            var bottomY = rect.Bottom - (rect.Height * 0.2);
            drawingContext.DrawLine(blackPen, new Point(centerX, topY), new Point(centerX, bottomY));
            drawingContext.DrawLine(blackPen, new Point(leftX, topY), new Point(rightX, bottomY));
            drawingContext.DrawLine(blackPen, new Point(leftX, bottomY), new Point(rightX, topY));
        }

        /// <summary>
        /// Like DrawLot, but the vertical and diagonal arms span only the middle 40% of the height.
        /// </summary>
        private void DrawHalfLot(DrawingContext drawingContext, Rect rect)
        {
            var centerY = rect.Top + (rect.Height / 2);
            var leftX = rect.Left + (rect.Width * 0.2);
            var rightX = rect.Right - (rect.Width * 0.2);
            drawingContext.DrawLine(blackPen, new Point(leftX, centerY), new Point(rightX, centerY));
            var centerX = rect.Left + (rect.Width / 2);
            var topY = rect.Top + (rect.Height * 0.3);
            var bottomY = rect.Bottom - (rect.Height * 0.3);
            drawingContext.DrawLine(blackPen, new Point(centerX, topY), new Point(centerX, bottomY));
            drawingContext.DrawLine(blackPen, new Point(leftX, topY), new Point(rightX, bottomY));
            drawingContext.DrawLine(blackPen, new Point(leftX, bottomY), new Point(rightX, topY));
        }

        /// <summary>
        /// Insets the cell by borderWidth on every side. For example, size 25 with border 6 gives a
        /// 13×13 rect at (x + 6, y + 6). The size would be negative if borderWidth were more than
        /// half of accessSize, and Rect rejects negative sizes.
        /// </summary>
        private Rect GetFullAccessRect(double positionX, double positionY)
        {
            return new Rect(positionX + borderWidth, positionY + borderWidth, accessSize - ( 2 * borderWidth), accessSize - ( 2 * borderWidth));
        }
		
		/// <summary>
		/// Same origin as the full rect but 4 px smaller on each axis. DrawPlayIcon then moves the
		/// origin to place the image.
		/// </summary>
		private Rect GetIconRect(double positionX, double positionY)
        {
            return new Rect(positionX + borderWidth, positionY + borderWidth, accessSize - 4 - ( 2 * borderWidth), accessSize - 4 - ( 2 * borderWidth));
        }

        /// <summary>
        /// A strip separationWidth wide that ends exactly at the cell's horizontal centre.
        /// </summary>
        private Rect GetSeparatorRect(double positionX, double positionY)
        {
            return new Rect(positionX + halfAccessSize - separationWidth, positionY + borderWidth, separationWidth, accessSize - ( 2 * borderWidth));
        }

        /// <summary>
        /// Runs from the centre to the right inset. For example, size 25 with border 6 and half 12
        /// gives x + 12 with width 6. The left rect covers x + 6 to x + 12, so the two halves meet
        /// at the centre.
        /// </summary>
        private Rect GetRightAccessRect(double positionX, double positionY)
        {
            return new Rect(positionX + halfAccessSize, positionY + borderWidth, halfAccessSize - borderWidth, accessSize - ( 2 * borderWidth));
        }

        private Rect GetLeftAccessRect(double positionX, double positionY)
        {
            return new Rect(positionX + borderWidth, positionY + borderWidth, halfAccessSize - borderWidth, accessSize - ( 2 * borderWidth));
        }

        /// <summary>
        /// Works out the 1-based inclusive range of visible columns and rows and asks the lockchart
        /// for that block of accesses, replacing the cached array. For example, a width of 240 at
        /// 25 px rounds up to 10 columns. With firstColumn 5 and 30 items the range ends at 14, and
        /// a positive horizontal offset starts it at 4. Any guard that fails keeps the previous
        /// array.
        /// </summary>
        private void LoadVisibleAccesses()
        {
            var maxColumns = (int) Math.Ceiling(drawAreaSize.Width / accessSize);
            var maxRows = (int) Math.Ceiling(drawAreaSize.Height / accessSize);
            
            if ((maxColumns <= 0) || (maxRows <= 0))
            {
                return;
            }
            
            maxColumns = Math.Min(maxColumns, horizontalItemCount);
            maxRows = Math.Min(maxRows, verticalItemCount);
            var endCol = Math.Min(firstColumn + maxColumns - 1, horizontalItemCount);
            var endRow = Math.Min(firstRow + maxRows - 1, verticalItemCount);
            var startCol = firstColumn;
            var startRow = firstRow;

            // Only a positive offset pulls in the preceding column or row. A negative one leaves
            // the start unchanged.
            if(drawHorizontalOffset > 0)
            {
                startCol--;
            }

            if(drawVerticalOffset > 0)
            {
                startRow--;
            }

            if(startCol > endCol)
            {
                return;
            }

            if(startRow > endRow)
            {
                return;
            }

            if(startRow <= 0)
            {
                return;
            }

            if(startCol <= 0)
            {
                return;
            }

            accesses = lockchart.AskForAccesses(startCol, startRow, endCol, endRow);
        }
		
		/// <summary>
		/// Returns true when the cylinder should get the alarm tint. For a cylinder counted on both
		/// sides, it returns true only when neither side A nor side B grants access. Types that
		/// GetAccessSide maps to None are never flagged.
		/// </summary>
		private bool IsNotAccessibleByCKey(CylinderListItemAdapter cylinder, CKey cKey)
        {
            switch(GetAccessSide(cylinder))
            {
                case LockchartAccessSide.A:
                    return !HasAccess(cKey, cylinder, LockchartAccessSide.A);
                case LockchartAccessSide.B:
                    return !HasAccess(cKey, cylinder, LockchartAccessSide.B);
                case LockchartAccessSide.Both:
                    if(HasAccess(cKey, cylinder, LockchartAccessSide.A))
                    {
                        return false;
                    }
                    return !HasAccess(cKey, cylinder, LockchartAccessSide.B);
                default:
                    return false;
            }
        }

		/// <summary>
		/// Read-only mode, no authenticated CKey, or a key of type Master always grants access.
		/// Otherwise access is denied only when the authenticated key's access at this cylinder's
		/// AccessesIndex and side is CKeyOFF.
		/// </summary>
		private bool HasAccess(CKey cKey, CylinderListItemAdapter cylinder, LockchartAccessSide side)
        {
            if(ProgramContext.Current.IsReadOnlyMode || (cKey == null))
            {
                return true;
            }

            if(cKey.Type == CKeys.CKeyType.Master)
            {
                return true;
            }

            if(ProgramContext.Current.Authentication.CKeyAccesses.GetAccess(cylinder.AccessesIndex, side) == AccessType.CKeyOFF)
            {
                return false;
            }

            return true;
        }
		
		/// <summary>
		/// Maps the cylinder type to the sides that count for the CKey check: EM and E_ to A, ME
		/// and _E to B, MM and EE to both. Every other type maps to None.
		/// </summary>
		private LockchartAccessSide GetAccessSide(CylinderListItemAdapter cylinder)
        {
            switch(cylinder.Type)
            {
                case CylinderListItemTypeType.EM:
                case CylinderListItemTypeType.E_:
                    return LockchartAccessSide.A;
                case CylinderListItemTypeType.ME:
                case CylinderListItemTypeType._E:
                    return LockchartAccessSide.B;
                case CylinderListItemTypeType.MM:
                case CylinderListItemTypeType.EE:
                    return LockchartAccessSide.Both;
                default:
                    return LockchartAccessSide.None;
            }
        }

        /// <summary>
        /// Reads the region size again and refreshes, which reloads the accesses for the new size
        /// and repaints.
        /// </summary>
        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            accessesRegionSize = lockchart.GetAccessesRegionSize();
            RefreshAccessesArea();
        }
    }
}
