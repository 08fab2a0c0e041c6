/*
 * Holds the setup for a document viewer: a document source, a title, and flags named for viewer
 * features such as saving as PDF, printing, paging, zoom and orientation. The two constructors
 * take the same title and flags but different sources, one a Telerik ReportBook and one a file
 * path. Each fills only its own source, so Report stays null after the path constructor and
 * FilePath stays empty after the ReportBook one. Checking those two fields shows which source was
 * used, unless the chosen argument was itself null. All setters are internal.
 */
using ElvoTor.Managers.Parameters.DataModel;
using Telerik.Reporting;

namespace ElvoTor.Parameters.Report
{
    #region Public Class - SetupDocumentParameter (Parameter used to setup the DocumentViewer UI and with the necessary data)
    /// <summary>
    /// Parameters to be sent to the DocumentViewer
    /// </summary>
    public class SetupDocumentParameter : ParameterBase
    {
        #region Private Properties 
        /// <summary>
        /// Set only by the ReportBook constructor; the file-path constructor leaves it null.
        /// </summary>
        private ReportBook _Report = null;
        private string _Title = string.Empty;
        /// <summary>
        /// Set only by the file-path constructor, where a null path turns it null rather than
        /// empty. The ReportBook constructor leaves it empty.
        /// </summary>
        private string _FilePath = string.Empty;
        /// <summary>
        /// Every flag defaults to false, but both constructors assign all fifteen of them, so these
        /// defaults are never what a constructed object exposes.
        /// </summary>
        private bool _ShowSavePDF = false;
        private bool _ShowExportExcel = false;
        private bool _ShowPrint = false;
        private bool _ShowPageUp = false;
        private bool _ShowPageDown = false;
        private bool _ShowCurrentPage = false;
        private bool _ShowTotalPage = false;
        private bool _ShowZoomIn = false;
        private bool _ShowZoomOut = false;
        private bool _ShowSelectZoom = false;
        private bool _ShowFitPage = false;
        private bool _ShowFitWindows = false;
        /// <summary>
        /// A state rather than a Show flag. Nothing here ties it to ShowLandscapeText or
        /// ShowChangeOrientation, so a caller may pass true here with both of those false.
        /// </summary>
        private bool _IsLandscape = false;
        private bool _ShowLandscapeText = false;
        private bool _ShowChangeOrientation = false;
        #endregion

        /// <summary>
        /// Takes seventeen positional arguments, a ReportBook, a title and fifteen bools, in field
        /// order. Swapping two bools still compiles, so calls must keep the order exactly.
        /// </summary>
        public SetupDocumentParameter(ReportBook report, string title, bool showSavePDF, bool showExportExcel, bool showPrint, 
                                        bool showPageUp, bool showPageDown, bool showCurrentPage, bool showTotalPage,
                                        bool showZoomIn, bool showZoomOut, bool showSelectZoom, bool showFitPage, bool showFitWindows, 
                                        bool isLandscape, bool showLandscapeText, bool showChangeOrientation)
        {
            // Both constructors assign Title, so a null title argument replaces the empty-string
            // default with null.
            Report = report;
            Title = title;
            ShowSavePDF = showSavePDF;
            ShowExportExcel = showExportExcel;
            ShowPrint = showPrint;
            ShowPageUp = showPageUp;
            ShowPageDown = showPageDown;
            ShowCurrentPage = showCurrentPage;
            ShowTotalPage = showTotalPage;
            ShowZoomIn = showZoomIn;
            ShowZoomOut = showZoomOut;
            ShowSelectZoom = showSelectZoom;
            ShowFitPage = showFitPage;
            ShowFitWindows = showFitWindows;
            IsLandscape = isLandscape;
            ShowLandscapeText = showLandscapeText;
            ShowChangeOrientation = showChangeOrientation;
        }

        /// <summary>
        /// Matches the constructor above except for the first argument, which goes to FilePath.
        /// Because the two overloads differ only in that first type, a literal null passed there is
        /// ambiguous between string and ReportBook and needs a cast to compile.
        /// </summary>
        public SetupDocumentParameter(string filePath, string title, bool showSavePDF, bool showExportExcel, bool showPrint,
                                        bool showPageUp, bool showPageDown, bool showCurrentPage, bool showTotalPage,
                                        bool showZoomIn, bool showZoomOut, bool showSelectZoom, bool showFitPage, bool showFitWindows,
                                        bool isLandscape, bool showLandscapeText, bool showChangeOrientation)
        {
            FilePath = filePath;
            Title = title;
            ShowSavePDF = showSavePDF;
            ShowExportExcel = showExportExcel;
            ShowPrint = showPrint;
            ShowPageUp = showPageUp;
            ShowPageDown = showPageDown;
            ShowCurrentPage = showCurrentPage;
            ShowTotalPage = showTotalPage;
            ShowZoomIn = showZoomIn;
            ShowZoomOut = showZoomOut;
            ShowSelectZoom = showSelectZoom;
            ShowFitPage = showFitPage;
            ShowFitWindows = showFitWindows;
            IsLandscape = isLandscape;
            ShowLandscapeText = showLandscapeText;
            ShowChangeOrientation = showChangeOrientation;
        }

        #region Public Properties 
        /// <summary>
        /// Null after the file-path constructor, so readers must not assume a report is present.
        /// </summary>
        public ReportBook Report
        {
            get { return _Report; }
            internal set { _Report = value; }
        }
        public string Title
        {
            get { return _Title; }
            internal set { _Title = value; }
        }
        /// <summary>
        /// Empty after the ReportBook constructor.
        /// </summary>
        public string FilePath
        {
            get { return _FilePath; }
            internal set { _FilePath = value; }
        }
        public bool ShowSavePDF
        {
            get { return _ShowSavePDF; }
            internal set { _ShowSavePDF = value; }
        }
        public bool ShowExportExcel
        {
            get { return _ShowExportExcel; }
            internal set { _ShowExportExcel = value; }
        }
        public bool ShowPrint
        {
            get { return _ShowPrint; }
            internal set { _ShowPrint = value; }
        }
        public bool ShowPageUp
        {
            get { return _ShowPageUp; }
            internal set { _ShowPageUp = value; }
        }
        public bool ShowPageDown
        {
            get { return _ShowPageDown; }
            internal set { _ShowPageDown = value; }
        }
        public bool ShowCurrentPage
        {
            get { return _ShowCurrentPage; }
            internal set { _ShowCurrentPage = value; }
        }
        public bool ShowTotalPage
        {
            get { return _ShowTotalPage; }
            internal set { _ShowTotalPage = value; }
        }
        public bool ShowZoomIn
        {
            get { return _ShowZoomIn; }
            internal set { _ShowZoomIn = value; }
        }
        public bool ShowZoomOut
        {
            get { return _ShowZoomOut; }
            internal set { _ShowZoomOut = value; }
        }
        public bool ShowSelectZoom
        {
            get { return _ShowSelectZoom; }
            internal set { _ShowSelectZoom = value; }
        }
        public bool ShowFitPage
        {
            get { return _ShowFitPage; }
            internal set { _ShowFitPage= value; }
        }
        public bool ShowFitWindows
        {
            get { return _ShowFitWindows; }
            internal set { _ShowFitWindows = value; }
        }
        public bool IsLandscape
        {
            get { return _IsLandscape; }
            internal set { _IsLandscape = value; }
        }
        public bool ShowLandscapeText
        {
            get { return _ShowLandscapeText; }
            internal set { _ShowLandscapeText = value; }
        }
        public bool ShowChangeOrientation
        {
            get { return _ShowChangeOrientation; }
            internal set { _ShowChangeOrientation = value; }
        }
        #endregion
    }
    #endregion
}
