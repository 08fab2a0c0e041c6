/*
 * Runs a forward text search in a Telerik fixed document viewer and reports the outcome through
 * FindResultMessage. Execute first clears any earlier result text. It then searches with the
 * options given at construction and passes the result to the base class's HandlerSearchResult. The
 * HandleNotFoundResult override supplies the localized not-found text.
 */
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Managers.Messages.Interfaces;
using ElvoTor.Messages.Windows;
using ElvoTor.Utils.DependencyInjection;
using Telerik.Windows.Controls;
using Telerik.Windows.Documents.Fixed.Search;

namespace ElvoTor.Commands
{
    public class FindNextCommand : FindCommandBase
    {
        public FindNextCommand(FixedDocumentViewerBase viewer, TextSearchOptions textSearchOptions) : base(viewer, textSearchOptions)
        {
        }

        public override void Execute(object parameter)
        {
            string txt = parameter as string;
            // Only the empty string is skipped. A null or non-string parameter gives a null txt
            // and still reaches Find.
            if (txt == "")
                return;
            IMessageManager messageManager = ServiceLocator.Current.GetService<IMessageManager>();
            // Clearing before the search means a not-found text from an earlier search does not
            // stay visible after a search that succeeds.
            messageManager.Process(new FindResultMessage(""));
            SearchResult result = Viewer.Find(txt, TextSearchOptions);
            HandlerSearchResult(result);
        }

        protected override void HandleNotFoundResult()
        {
            IMessageManager messageManager = ServiceLocator.Current.GetService<IMessageManager>();
            ILanguageManager languageManager = ServiceLocator.Current.GetService<ILanguageManager>();
            messageManager.Process(new FindResultMessage(languageManager["LT743"]));
        }
    }
}
