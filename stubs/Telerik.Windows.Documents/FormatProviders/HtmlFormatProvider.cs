// Stand-in for the Telerik HTML format provider: only the members this project calls. It writes
// paragraphs and their text, with bold, italic and underline kept.
using System.Net;
using System.Text;
using System.Windows;
using System.Windows.Documents;
using Telerik.Windows.Documents.Model;

namespace Telerik.Windows.Documents.FormatProviders.Html
{
    public enum DocumentExportLevel { Document, Fragment }

    public enum StylesExportMode { Classes, Inline }

    public class HtmlExportSettings
    {
        public DocumentExportLevel DocumentExportLevel { get; set; }

        public StylesExportMode StylesExportMode { get; set; }
    }

    public class HtmlFormatProvider
    {
        public HtmlExportSettings ExportSettings { get; set; } = new HtmlExportSettings();

        public string Export(RadDocument document)
        {
            var html = new StringBuilder();
            foreach (Block block in document.Blocks)
                WriteBlock(html, block);
            if (ExportSettings.DocumentExportLevel == DocumentExportLevel.Fragment)
                return html.ToString();
            return "<!DOCTYPE html><html><head><meta charset=\"utf-8\"/></head><body>" + html + "</body></html>";
        }

        private static void WriteBlock(StringBuilder html, Block block)
        {
            if (block is System.Windows.Documents.Section section)
            {
                foreach (Block child in section.Blocks)
                    WriteBlock(html, child);
            }
            else if (block is System.Windows.Documents.Paragraph paragraph)
            {
                html.Append("<p>");
                foreach (Inline inline in paragraph.Inlines)
                    WriteInline(html, inline);
                html.Append("</p>");
            }
        }

        private static void WriteInline(StringBuilder html, Inline inline)
        {
            if (inline is LineBreak)
                html.Append("<br/>");
            else if (inline is System.Windows.Documents.Span span)
                foreach (Inline child in span.Inlines)
                    WriteInline(html, child);
            else if (inline is Run run)
            {
                bool bold = run.FontWeight.ToOpenTypeWeight() >= FontWeights.Bold.ToOpenTypeWeight();
                bool italic = run.FontStyle == FontStyles.Italic;
                bool underline = run.TextDecorations != null && run.TextDecorations.Count > 0;
                html.Append(bold ? "<strong>" : "").Append(italic ? "<em>" : "").Append(underline ? "<u>" : "");
                html.Append(WebUtility.HtmlEncode(run.Text));
                html.Append(underline ? "</u>" : "").Append(italic ? "</em>" : "").Append(bold ? "</strong>" : "");
            }
        }
    }
}
