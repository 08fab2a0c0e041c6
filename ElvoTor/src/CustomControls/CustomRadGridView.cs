/*
 * Adds one behaviour to the Telerik grid: whenever the selection changes, the selected row is
 * scrolled into view. It also keeps settable properties for list mode, a current-column object and
 * copy/paste state, which this class only stores and never reads itself.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ElvoTor.Types.Lists;
using ElvoTor.Utils.UI;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace ElvoTor.CustomControls
{
    public class CustomRadGridView : RadGridView
    {
        private ListMode listMode;

        private object customCurrentCellColumn;

        private bool copyPasteAllowed;
        private bool copyPasteStarted;
        private CopyPasteInformation copyPasteInformation;
        public CustomRadGridView()
        {
            // Subscribing in the constructor gives every instance the auto-scroll without any
            // setup in XAML.
            this.SelectionChanged += CustomRadGridView_SelectionChanged;
        }
        public ListMode ListMode { get => listMode; set { listMode = value; } }
        public Object CustomCurrentColumn { get => customCurrentCellColumn; set => customCurrentCellColumn = value; }
        public bool CopyPasteAllowed { get => copyPasteAllowed; set => copyPasteAllowed = value; }
        public bool CopyPasteStarted { get => copyPasteStarted; set => copyPasteStarted = value; }
        public CopyPasteInformation CopyPasteInformation { get => copyPasteInformation; set => copyPasteInformation = value; }

        private void CustomRadGridView_SelectionChanged(object sender, SelectionChangeEventArgs e)
        {
            // SelectedItem is null when the selection is cleared, and scrolling is skipped in that
            // case.
            if(this.SelectedItem != null)
            {
                this.ScrollIntoView(this.SelectedItem);
            }
        }
    }
}
