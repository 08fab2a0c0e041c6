// Stand-in for the Telerik PDF viewer and its find commands: only the members this project
// calls. No PDF is drawn: the viewer keeps its scale and page number, and finds nothing.
using System;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Documents.Fixed.Search;

namespace Telerik.Windows.Controls
{
    public class FixedDocumentViewerBase : Control
    {
        public double ScaleFactor { get; set; } = 1;

        public int PagesCount => 0;

        public int CurrentPageNumber { get; set; }

        public FixedDocumentViewerCommandDescriptors CommandDescriptors { get; } = new FixedDocumentViewerCommandDescriptors();

        public SearchResult Find(string text, TextSearchOptions options)
        {
            return SearchResult.NotFound;
        }

        public SearchResult FindPrevious(string text, TextSearchOptions options)
        {
            return SearchResult.NotFound;
        }
    }

    public class RadPdfViewer : FixedDocumentViewerBase
    {
    }

    public class FixedDocumentViewerCommandDescriptors
    {
        public CommandDescriptor PrintCommandDescriptor { get; } = new CommandDescriptor(ApplicationCommands.Print);
    }

    public class CommandDescriptor
    {
        public CommandDescriptor(ICommand command) { Command = command; }

        public ICommand Command { get; }
    }

    /// <summary>
    /// A search command on a viewer: a result that is not found goes to HandleNotFoundResult.
    /// </summary>
    public abstract class FindCommandBase : ICommand
    {
        protected FindCommandBase(FixedDocumentViewerBase viewer, TextSearchOptions textSearchOptions)
        {
            Viewer = viewer;
            TextSearchOptions = textSearchOptions;
        }

        public event EventHandler CanExecuteChanged { add { } remove { } }

        protected FixedDocumentViewerBase Viewer { get; }

        protected TextSearchOptions TextSearchOptions { get; }

        public virtual bool CanExecute(object parameter) => Viewer != null;

        public abstract void Execute(object parameter);

        protected void HandlerSearchResult(SearchResult result)
        {
            if (result == null || result == SearchResult.NotFound)
                HandleNotFoundResult();
        }

        protected virtual void HandleNotFoundResult()
        {
        }
    }
}

namespace Telerik.Windows.Controls.FixedDocumentViewersUI
{
    public class Percent
    {
        public Percent(double value) { Value = value; }

        public double Value { get; }
    }
}
