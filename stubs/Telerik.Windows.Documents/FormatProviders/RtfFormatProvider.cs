// Stand-in for the Telerik RTF format provider: only the members this project calls. RTF is
// read and written by WPF's own text range.
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Documents;
using Telerik.Windows.Documents.Model;

namespace Telerik.Windows.Documents.FormatProviders.Rtf
{
    public class RtfFormatProvider
    {
        public string Export(RadDocument document)
        {
            using (var stream = new MemoryStream())
            {
                new TextRange(document.ContentStart, document.ContentEnd).Save(stream, DataFormats.Rtf);
                return Encoding.Default.GetString(stream.ToArray());
            }
        }

        public RadDocument Import(string input)
        {
            var document = new RadDocument();
            using (var stream = new MemoryStream(Encoding.Default.GetBytes(input ?? string.Empty)))
                new TextRange(document.ContentStart, document.ContentEnd).Load(stream, DataFormats.Rtf);
            return document;
        }
    }
}
