// Stand-in for the Telerik RTF data provider: only the members this project calls. It keeps its
// Rtf text and its rich text box's document in step, both ways.
using System.Windows;
using Telerik.Windows.Controls;

namespace Telerik.Windows.Documents.FormatProviders.Rtf
{
    public class RtfDataProvider : FrameworkElement
    {
        public static readonly DependencyProperty RtfProperty = DependencyProperty.Register(
            nameof(Rtf), typeof(string), typeof(RtfDataProvider),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((RtfDataProvider)d).RtfToDocument()));

        public static readonly DependencyProperty RichTextBoxProperty = DependencyProperty.Register(
            nameof(RichTextBox), typeof(RadRichTextBox), typeof(RtfDataProvider),
            new PropertyMetadata(null, (d, e) => ((RtfDataProvider)d).OnRichTextBoxChanged((RadRichTextBox)e.OldValue)));

        private bool updating;

        public string Rtf
        {
            get { return (string)GetValue(RtfProperty); }
            set { SetValue(RtfProperty, value); }
        }

        public RadRichTextBox RichTextBox
        {
            get { return (RadRichTextBox)GetValue(RichTextBoxProperty); }
            set { SetValue(RichTextBoxProperty, value); }
        }

        private void OnRichTextBoxChanged(RadRichTextBox oldBox)
        {
            if (oldBox != null)
                oldBox.TextChanged -= RichTextBox_TextChanged;
            if (RichTextBox != null)
                RichTextBox.TextChanged += RichTextBox_TextChanged;
            RtfToDocument();
        }

        private void RtfToDocument()
        {
            if (updating || RichTextBox == null)
                return;
            updating = true;
            RichTextBox.Document = string.IsNullOrEmpty(Rtf) ? new Model.RadDocument() : new RtfFormatProvider().Import(Rtf);
            updating = false;
        }

        private void RichTextBox_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            if (updating)
                return;
            updating = true;
            SetCurrentValue(RtfProperty, new RtfFormatProvider().Export(RichTextBox.Document));
            updating = false;
        }
    }
}
