/*
 * Backs a find dialog for a Telerik PDF viewer. The three option checkboxes write into one shared
 * TextSearchOptions. The next and previous commands each build a Telerik find command for the
 * viewer taken from the parameter manager and pass it those options. Search results arrive as
 * FindResultMessage through the message manager and are shown through FindResult.
 * DeferredConstructor must run before the checkbox setters are used, since they write into the
 * SearchOptions that InitControls creates; Dispose removes the message subscription.
 */
using ElvoTor.Commands;
using ElvoTor.Managers.Parameters.Interfaces;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Messages.Windows;
using ElvoTor.Parameters.Report;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;
using System;
using System.Windows.Input;
using Telerik.Windows.Controls;
using Telerik.Windows.Documents.Fixed.Search;


namespace ElvoTor.ViewModels.FindDialog
{
    public class ViewModelCustomFindDialog : ViewModelBase
    {
        /// <summary>
        /// InitControls reads this viewer once from the PdfViewerParameter; the dialog searches it
        /// but does not create it.
        /// </summary>
        private RadPdfViewer _RadPdfViewer;
        private bool _UseRegularExpression = false;
        private bool _CaseSensitive = false;
        private bool _WholeWordsOnly = false;
        /// <summary>
        /// The dialog keeps one options object for its lifetime. The checkboxes change its flags,
        /// and each new find command receives it.
        /// </summary>
        private TextSearchOptions _SearchOptions;
        private ICommand _FindNextTextCommand;
        private ICommand _FindPreviousTextCommand;
        private string _FindResult = "";
        public ViewModelCustomFindDialog() { 
        }

        /// <summary>
        /// SetupCommands needs ViewID for the close parameters, InitControls creates SearchOptions
        /// and reads the viewer, and the subscription comes last.
        /// </summary>
        public override void DeferredConstructor()
        {
            SetupCommands();
            InitControls();            
            SetupSubscribe();
        }

        public override void Dispose()
        {
            SetupUnsubscribe();
        }

        public TextSearchOptions SearchOptions
        {
            get
            {
                return _SearchOptions;
            }
            set
            {
                _SearchOptions = value;
            }
        }

        /// <summary>
        /// Each checkbox setter stores the flag, copies it into SearchOptions and raises the
        /// change. If SearchOptions is still null, the setter throws.
        /// </summary>
        public bool UseRegularExpressionChecked
        {
            get
            {
                return _UseRegularExpression;
            }
            set
            {
                _UseRegularExpression = value;
                SearchOptions.UseRegularExpression = value;
                Changed(nameof(UseRegularExpressionChecked));
            }
        }
        public bool CaseSensitiveChecked
        {
            get
            {
                return _CaseSensitive;
            }
            set
            {
                _CaseSensitive = value;
                SearchOptions.CaseSensitive = value;
                Changed(nameof(CaseSensitiveChecked));
            }
        }
        public bool WholeWordsOnlyChecked
        {
            get
            {
                return _WholeWordsOnly;
            }
            set
            {
                _WholeWordsOnly = value;
                SearchOptions.WholeWordsOnly = value;
                Changed(nameof(WholeWordsOnlyChecked));
            }
        }

        public string FindResult
        {
            get
            {
                return _FindResult;
            }
            set
            {
                _FindResult = value;
                Changed(nameof(FindResult));
            }
        }

        private void InitControls()
        {
            CloseVisible = true;
            _RadPdfViewer = ServiceLocator.Current.GetService<IParameterManager>().
                GetParameter<PdfViewerParameter>().RadPdfViewer;

            // All three flags start off, matching the false initial values of the backing fields.
            SearchOptions = new TextSearchOptions(false, false, false);
        }

        private void SetupSubscribe()
        {
            MessageManager.Subscribe<FindResultMessage>(OnFindResultMessage);
        }

        private void SetupUnsubscribe()
        {
            MessageManager.Unsubscribe<FindResultMessage>(OnFindResultMessage);
        }

        /// <summary>
        /// Each result message replaces the text shown in the dialog.
        /// </summary>
        private void OnFindResultMessage(FindResultMessage message)
        {
            FindResult = message.Result;
        }

        public ICommand FindNextTextCommand
        {
            get
            {
                return _FindNextTextCommand;
            }
            set
            {
                _FindNextTextCommand = value;
            }
        }

        public ICommand FindPreviousTextCommand
        {
            get
            {
                return _FindPreviousTextCommand;
            }
            set
            {
                _FindPreviousTextCommand = value;
            }
        }
        public void SetupCommands()
        {
           CloseViewCommandParams = new CloseViewCommandParams(ViewID);
            FindNextTextCommand = new RelayCommand(FindNextText);

            FindPreviousTextCommand = new RelayCommand(FindPreviousText);

         
        }

        /// <summary>
        /// Each click builds a new FindNextCommand, so it uses the current viewer and options. The
        /// command parameter is passed through unchanged.
        /// </summary>
        private void FindNextText(object parameter)
        {
            FindNextCommand command = new FindNextCommand(_RadPdfViewer, SearchOptions);
            command.Execute(parameter);
        }


        /// <summary>
        /// Works like FindNextText but builds a FindPreviousCommand.
        /// </summary>
        private void FindPreviousText(object parameter)
        {
            FindPreviousCommand command = new FindPreviousCommand(_RadPdfViewer, SearchOptions);
            command.Execute(parameter);
        }


    }
}
