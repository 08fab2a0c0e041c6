// Stand-in for the Telerik fixed (PDF) document types: only the members this project calls. No
// PDF is read.
using System.IO;
using Telerik.Windows.Documents.Fixed.FormatProviders;

namespace Telerik.Windows.Documents.Fixed
{
    public class PdfDocumentSource
    {
        public PdfDocumentSource(Stream stream, FormatProviderSettings settings)
        {
        }
    }
}

namespace Telerik.Windows.Documents.Fixed.FormatProviders
{
    public enum ReadingMode { AllAtOnce, OnDemand }

    public class FormatProviderSettings
    {
        public FormatProviderSettings(ReadingMode readingMode)
        {
        }
    }
}

namespace Telerik.Windows.Documents.Fixed.Search
{
    public class TextSearchOptions
    {
        public TextSearchOptions(bool caseSensitive, bool useRegularExpression, bool wholeWordsOnly)
        {
            CaseSensitive = caseSensitive;
            UseRegularExpression = useRegularExpression;
            WholeWordsOnly = wholeWordsOnly;
        }

        public bool CaseSensitive { get; set; }

        public bool UseRegularExpression { get; set; }

        public bool WholeWordsOnly { get; set; }
    }

    public class SearchResult
    {
        public static readonly SearchResult NotFound = new SearchResult();
    }
}
