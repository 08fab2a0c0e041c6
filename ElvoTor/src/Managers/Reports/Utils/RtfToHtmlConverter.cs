/*
 * Converts an RTF string to HTML by loading it into an off-screen rich text box through a data
 * provider and then exporting that box's document as an HTML fragment.
 */
using System.IO;
using Telerik.Windows.Controls;
using Telerik.Windows.Documents.FormatProviders.Html;
using Telerik.Windows.Documents.FormatProviders.Rtf;

namespace ElvoTor.Managers.Reports.Utils
{
    public static class RtfToHtmlConverter
    {
        public static string FormatRtfToHTML(string rtfText)
        {
            HtmlFormatProvider htmlFormatProvider = new HtmlFormatProvider();
            MemoryStream memoryStream = new MemoryStream();
            RadRichTextBox radRichTextBox1 = new RadRichTextBox();

            // The export below reads the box's Document, so it depends on this provider binding
            // the RTF into it first.
            var rtfProvider = new RtfDataProvider
            {
                Rtf = rtfText,
                RichTextBox = radRichTextBox1
            };

            // Fragment export leaves out the full-page wrapper, and Classes mode writes styles as
            // CSS classes rather than inline.
            htmlFormatProvider.ExportSettings.DocumentExportLevel = DocumentExportLevel.Fragment;
            htmlFormatProvider.ExportSettings.StylesExportMode = StylesExportMode.Classes;

            return htmlFormatProvider.Export(radRichTextBox1.Document);
        }
    }
}
