// Stand-in for the Telerik rich text box: only the members this project calls, on WPF's rich
// text box, whose flow document is the Telerik document model's stand-in.
using System;
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Documents;
using Telerik.Windows.Documents.Model;

namespace Telerik.Windows.Controls
{
    public class RadRichTextBox : System.Windows.Controls.RichTextBox
    {
        public RadRichTextBox()
        {
            base.Document = new RadDocument();
        }

        /// <summary>
        /// The document shown; content that WPF itself put in the box is moved into a new one.
        /// </summary>
        public new RadDocument Document
        {
            get
            {
                if (!(base.Document is RadDocument document))
                {
                    document = new RadDocument();
                    document.Blocks.AddRange(new System.Collections.Generic.List<System.Windows.Documents.Block>(base.Document.Blocks));
                    base.Document = document;
                }
                return document;
            }
            set { base.Document = value ?? new RadDocument(); }
        }

        public event EventHandler<PreviewEditorKeyEventArgs> PreviewEditorKeyDown;

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            var args = new PreviewEditorKeyEventArgs(e);
            PreviewEditorKeyDown?.Invoke(this, args);
            if (args.SuppressDefaultAction)
            {
                e.Handled = true;
                return;
            }
            base.OnPreviewKeyDown(e);
        }
    }
}
