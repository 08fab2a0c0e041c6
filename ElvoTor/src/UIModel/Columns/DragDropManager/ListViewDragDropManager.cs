using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ElvoTor.UIModel.Columns.DragDropManager
{
    /// <summary>
    /// Lets the user reorder the items of a list view by dragging them. The list's ItemsSource must
    /// be an ObservableCollection of the item type. The ProcessDrop handler does the reordering.
    /// </summary>
    public class ListViewDragDropManager<ItemType> where ItemType : class
    {
        private ListView _ListView;
        private int _IndexToDrag = -1;
        private Point _DragStartPoint;

        public event EventHandler<ProcessDropEventArgs<ItemType>> ProcessDrop;

        public ListViewDragDropManager(ListView listView)
        {
            _ListView = listView;
            _ListView.AllowDrop = true;
            _ListView.PreviewMouseLeftButtonDown += OnPreviewMouseLeftButtonDown;
            _ListView.PreviewMouseMove += OnPreviewMouseMove;
            _ListView.Drop += OnDrop;
        }

        public bool CanDragItem { get; set; } = true;

        public bool IsDragInProgress { get; private set; }

        private void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _IndexToDrag = GetIndexUnderMouse(e);
            _DragStartPoint = e.GetPosition(_ListView);
        }

        private void OnPreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed || _IndexToDrag < 0 || !CanDragItem || IsDragInProgress)
            {
                return;
            }

            Vector moved = e.GetPosition(_ListView) - _DragStartPoint;
            if (Math.Abs(moved.X) < SystemParameters.MinimumHorizontalDragDistance && Math.Abs(moved.Y) < SystemParameters.MinimumVerticalDragDistance)
            {
                return;
            }

            ItemType item = _ListView.Items[_IndexToDrag] as ItemType;
            if (item == null)
            {
                return;
            }

            IsDragInProgress = true;
            try
            {
                DragDrop.DoDragDrop(_ListView, item, DragDropEffects.Move | DragDropEffects.None);
            }
            finally
            {
                IsDragInProgress = false;
                _IndexToDrag = -1;
            }
        }

        private void OnDrop(object sender, DragEventArgs e)
        {
            if (!IsDragInProgress)
            {
                return;
            }

            ItemType item = e.Data.GetData(typeof(ItemType)) as ItemType;
            ObservableCollection<ItemType> itemsSource = _ListView.ItemsSource as ObservableCollection<ItemType>;
            if (item == null || itemsSource == null)
            {
                return;
            }

            int oldIndex = itemsSource.IndexOf(item);
            int newIndex = GetIndexUnderMouse(e);
            if (newIndex < 0)
            {
                newIndex = itemsSource.Count - 1;
            }

            ProcessDropEventArgs<ItemType> args = new ProcessDropEventArgs<ItemType>(itemsSource, item, oldIndex, newIndex);
            ProcessDrop?.Invoke(this, args);
            e.Effects = args.Effects;
        }

        private int GetIndexUnderMouse(object e)
        {
            for (int i = 0; i < _ListView.Items.Count; i++)
            {
                ListViewItem container = _ListView.ItemContainerGenerator.ContainerFromIndex(i) as ListViewItem;
                if (container == null)
                {
                    continue;
                }

                Point position = e is DragEventArgs dragArgs ? dragArgs.GetPosition(container) : ((MouseEventArgs)e).GetPosition(container);
                if (position.X >= 0 && position.Y >= 0 && position.X <= container.ActualWidth && position.Y <= container.ActualHeight)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
