/*
 * A draggable control that resizes two neighbouring grid columns and two neighbouring grid rows
 * while the left mouse button is held down over it. OnApplyTemplate finds a Rectangle part in the
 * template. Mouse down captures the mouse on that part and records the grab point. Each move turns
 * the pointer's offset from that point into new star sizes and raises Moving. Mouse up releases
 * capture and raises Moved. Both events pass the items column's actual width and the items row's
 * actual height.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;

namespace ElvoTor.CustomControls.Lockchart
{
    public class LockchartSplitter : Control
    {
        /// <summary>
        /// Name of the template part looked up in OnApplyTemplate; it is set once, in the static
        /// constructor.
        /// </summary>
        private static string bodyPartName;

        public delegate void LockchartSplitterMovedEventHandler(double newLeft, double newTop);
        public delegate void LockchartSplitterMovingEventHandler(double newLeft, double newTop);

        private Rectangle body;

        /// <summary>
        /// Pointer position relative to body, recorded at mouse down; every later move measures its
        /// offset from this point.
        /// </summary>
        private Point dragStart;

        public static readonly DependencyProperty ItemsColumnProperty;

        public static readonly DependencyProperty AccessesColumnProperty;

        public static readonly DependencyProperty ItemsRowProperty;

        public static readonly DependencyProperty AccessesRowProperty;

        public event LockchartSplitterMovedEventHandler Moved;

        public event LockchartSplitterMovingEventHandler Moving;

        public ColumnDefinition ItemsColumn
        {
            get
            {
                return (ColumnDefinition)GetValue(ItemsColumnProperty);
            }
            set
            {
                SetValue(ItemsColumnProperty, value);
            }
        }

        public ColumnDefinition AccessesColumn
        {
            get
            {
                return (ColumnDefinition)GetValue(AccessesColumnProperty);
            }
            set
            {
                SetValue(AccessesColumnProperty, value);
            }
        }

        public RowDefinition ItemsRow
        {
            get
            {
                return (RowDefinition)GetValue(ItemsRowProperty);
            }
            set
            {
                SetValue(ItemsRowProperty, value);
            }
        }

        public RowDefinition AccessesRow
        {
            get
            {
                return (RowDefinition)GetValue(AccessesRowProperty);
            }
            set
            {
                SetValue(AccessesRowProperty, value);
            }
        }

        static LockchartSplitter()
        {
            bodyPartName = StringResources.Get(155000);
            ItemsColumnProperty = DependencyProperty.Register(StringResources.Get(26664), typeof(ColumnDefinition), typeof(LockchartSplitter), new UIPropertyMetadata(null));
            AccessesColumnProperty = DependencyProperty.Register(StringResources.Get(156737), typeof(ColumnDefinition), typeof(LockchartSplitter), new UIPropertyMetadata(null));
            ItemsRowProperty = DependencyProperty.Register(StringResources.Get(26647), typeof(RowDefinition), typeof(LockchartSplitter), new UIPropertyMetadata(null));
            AccessesRowProperty = DependencyProperty.Register(StringResources.Get(156766), typeof(RowDefinition), typeof(LockchartSplitter), new UIPropertyMetadata(null));
            // Makes WPF look up a default style keyed by this type, and that style's template must
            // contain the body part.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(LockchartSplitter), new FrameworkPropertyMetadata(typeof(LockchartSplitter)));
        }

        public LockchartSplitter()
        {
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            Cursor = Cursors.SizeAll;
            // The cast yields null when the part is absent or is not a Rectangle, and the mouse
            // handlers use body without a null check, so this throws early.
            body = (GetTemplateChild(bodyPartName) as Rectangle);
            if ((object)body == null)
            {
                throw new Exception(StringResources.Get(156688));
            }
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            // Capture keeps move and up events arriving after the pointer leaves the small body
            // during a drag.
            body.CaptureMouse();
            dragStart = e.GetPosition(body);
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            body.ReleaseMouseCapture();
            base.OnMouseUp(e);
            // Raised on any button release over the control, whether or not the pointer moved in
            // between.
            if (Moved != null)
            {
                Moved(ItemsColumn.ActualWidth, ItemsRow.ActualHeight);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                Point position = e.GetPosition(body);
                // Example: items width 200, accesses width 300, pointer 10 to the right of
                // dragStart gives 210 and 290. The total stays 500, so as star values the two
                // columns keep that ratio when the grid resizes.
                double itemsWidth = ItemsColumn.ActualWidth + position.X - dragStart.X;
                double accessesWidth = AccessesColumn.ActualWidth - position.X + dragStart.X;
                double itemsHeight = ItemsRow.ActualHeight + position.Y - dragStart.Y;
                double accessesHeight = AccessesRow.ActualHeight - position.Y + dragStart.Y;
                // Clamping at zero means GridLength never gets a negative value, which it rejects.
                ItemsColumn.Width = new GridLength(Math.Max(itemsWidth, 0.0), GridUnitType.Star);
                AccessesColumn.Width = new GridLength(Math.Max(accessesWidth, 0.0), GridUnitType.Star);
                ItemsRow.Height = new GridLength(Math.Max(itemsHeight, 0.0), GridUnitType.Star);
                AccessesRow.Height = new GridLength(Math.Max(accessesHeight, 0.0), GridUnitType.Star);
                // Runs layout now, so the ActualWidth and ActualHeight passed to Moving reflect
                // the new sizes rather than the previous ones.
                UpdateLayout();
                if (Moving != null)
                {
                    Moving(ItemsColumn.ActualWidth, ItemsRow.ActualHeight);
                }
            }
            base.OnMouseMove(e);
        }
    }
}
