using System;
using System.Collections.ObjectModel;
using System.Windows;

namespace ElvoTor.UIModel.Columns.DragDropManager
{
    /// <summary>
    /// The item dropped in a list view, its old and new index, and the list's items, for the
    /// handler that reorders them.
    /// </summary>
    public class ProcessDropEventArgs<ItemType> : EventArgs where ItemType : class
    {
        public ProcessDropEventArgs(ObservableCollection<ItemType> itemsSource, ItemType dataItem, int oldIndex, int newIndex)
        {
            ItemsSource = itemsSource;
            DataItem = dataItem;
            OldIndex = oldIndex;
            NewIndex = newIndex;
        }

        public ObservableCollection<ItemType> ItemsSource { get; private set; }
        public ItemType DataItem { get; private set; }
        public int OldIndex { get; private set; }
        public int NewIndex { get; private set; }
        public DragDropEffects Effects { get; set; } = DragDropEffects.None;
    }
}
