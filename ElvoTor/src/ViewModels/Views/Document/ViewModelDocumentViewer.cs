/*
 * Builds a PDF from either a rendered Telerik report or a file on disk, loads it into a
 * PdfDocumentSource for the view's DocumentViewer, and exposes toolbar visibility flags and
 * commands for saving, Excel export, printing, zoom and orientation. DeferredConstructor wires the
 * commands, sets default zoom and page values, then reads the SetupDocumentParameter, in that
 * order. _Report, _PDFBytes, _Title and IsLandscape are filled during setup and later read by the
 * command handlers. The zoom and page properties write straight into View.DocumentViewer, so View
 * must be assigned before DeferredConstructor runs.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.Managers.License.Interfaces;
using ElvoTor.Managers.Reports.Interfaces;
using ElvoTor.Parameters.Report;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ValueConverters.General;
using ElvoTor.ViewModels.Bases;
using ElvoTor.Views.Document;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Input;
using Telerik.Reporting;
using Telerik.Reporting.Processing;
using Telerik.Windows.Controls;
using Telerik.Windows.Documents.Fixed.FormatProviders;

namespace ElvoTor.ViewModels.Views.Document
{
    public class ViewModelDocumentViewer : ViewModelBase
    {
        #region Declarations

        private string _Title;

        /// <summary>
        /// Only set when the setup parameter carries a report; stays null when the PDF was loaded
        /// from a file path.
        /// </summary>
        private ReportBook _Report;

        /// <summary>
        /// Only assigned in the file branch of CreateDependencies.
        /// </summary>
        private string _PDFPath;

        /// <summary>
        /// Holds the PDF either rendered from _Report or read from _PDFPath; it feeds both
        /// PDFSource and SavePDFCommand.
        /// </summary>
        private byte[] _PDFBytes;

        private bool _ZoomInEnabled;

        private bool _ZoomOutEnabled;

        private string _SelectedPercent;

        private ObservableCollection<string> _PercentValues;

        private int _CurrentPageNumber;

        private Telerik.Windows.Documents.Fixed.PdfDocumentSource _PDFSource;

        private bool _ShowSavePDF;

        private bool _ShowExportExcel;

        private bool _ShowPrint;

        private bool _ShowPageUp;

        private bool _ShowPageDown;

        private bool _ShowCurrentPage;

        private bool _ShowTotalPage;

        private bool _ShowZoomIn;

        private bool _ShowZoomOut;

        private bool _ShowSelectZoom;

        private bool _ShowFitPage;

        private bool _ShowFitWindows;

        private bool _IsLandscape;

        private bool _ShowLandscapeText;

        private bool _ShowChangeOrientation;

        private ViewDocumentViewer _View;

        #endregion

        #region - Constructors -

        public ViewModelDocumentViewer() : base()
        {
        }

        #endregion

        #region - DeferredConstructor -

        /// <summary>
        /// CreateShowValues sets CurrentPageNumber, which reaches into View.DocumentViewer, so View
        /// has to exist before this runs. CreateDependencies comes last because it overwrites the
        /// visibility flags from the setup parameter.
        /// </summary>
        public override void DeferredConstructor()
        {
            CreateCommands();
            CreateShowValues();
            CreateDependencies();
        }

        #endregion

        #region - Properties -
        /// <summary>
        /// Assigned once at the end of CreateDependencies; the setter raises no Changed
        /// notification.
        /// </summary>
        public Telerik.Windows.Documents.Fixed.PdfDocumentSource PDFSource
        {
            get { return _PDFSource; }
            set { _PDFSource = value; }
        }

        /// <summary>
        /// This and the other Show flags below use internal setters with no change notification.
        /// They are copied from SetupDocumentParameter during CreateDependencies.
        /// </summary>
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
            internal set { _ShowFitPage = value; }
        }

        public bool ShowFitWindows
        {
            get { return _ShowFitWindows; }
            internal set { _ShowFitWindows = value; }
        }

        /// <summary>
        /// Read by both the Excel export and the orientation change, so both use the orientation
        /// given at setup.
        /// </summary>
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

        public ViewDocumentViewer View
        {
            get { return _View; }
            set
            {
                _View = value;
            }
        }

        /// <summary>
        /// Set to true in CreateShowValues, and raises Changed on every assignment.
        /// </summary>
        public bool ZoomInEnabled
        {
            get { return _ZoomInEnabled; }
            set
            {
                _ZoomInEnabled = value;
                Changed(nameof(ZoomInEnabled));
            }
        }
        public bool ZoomOutEnabled
        {
            get { return _ZoomOutEnabled; }
            set
            {
                _ZoomOutEnabled = value;
                Changed(nameof(ZoomOutEnabled));
            }
        }

        /// <summary>
        /// Stores the chosen entry, for example "125%". It runs it through
        /// DoubleToPercentConverter, casts the result to double and applies it as the viewer's
        /// ScaleFactor, so it fails if View is not yet set.
        /// </summary>
        public string SelectedPercent
        {
            get { return _SelectedPercent; }
            set
            {
                _SelectedPercent = value;
                Changed(nameof(SelectedPercent));
                this.View.DocumentViewer.ScaleFactor = (double)(new DoubleToPercentConverter().Convert(value, null, null, null));
            }
        }

        public ObservableCollection<string> PercentValues
        {
            get { return _PercentValues; }
            set
            {
                _PercentValues = value;
                Changed(nameof(PercentValues));
            }
        }

        /// <summary>
        /// Values above the viewer's PagesCount wrap back to 1; for a 5-page document, setting 6
        /// gives 1. Values of zero or below are passed through unchanged. The result is pushed to
        /// the viewer before Changed is raised, so bindings read the corrected number.
        /// </summary>
        public int CurrentPageNumber
        {
            get { return _CurrentPageNumber; }
            set
            {
                _CurrentPageNumber = value;
                if (_CurrentPageNumber > this.View.DocumentViewer.PagesCount)
                {
                    _CurrentPageNumber = 1;
                }
                this.View.DocumentViewer.CurrentPageNumber = _CurrentPageNumber;
                Changed(nameof(CurrentPageNumber));
            }
        }



        #endregion

        #region - InitializeComponent -

        /// <summary>
        /// Sets default toolbar state: close button visible, both zoom buttons enabled, seven
        /// preset zoom steps and the first page.
        /// </summary>
        private void CreateShowValues()
        {
            CloseVisible = true;
            ZoomInEnabled = true;
            ZoomOutEnabled = true;
            PercentValues = new ObservableCollection<string>()
            {
                   "25%", "50%", "75%", "100%", "125%", "150%", "200%"
            };
            // Touches View.DocumentViewer through the property setter. At this point PagesCount
            // reflects whatever document the viewer currently holds.
            CurrentPageNumber = 1;
        }       

        #endregion

        #region - Commands -
        /// <summary>
        /// The commands are created in CreateCommands; before DeferredConstructor runs they are
        /// null.
        /// </summary>
        public ICommand SavePDFCommand { get; private set; }
        public ICommand ExportExcelCommand { get; private set; }
        public ICommand ChangeOrientationCommand { get; private set; }
        public ICommand ZoomInCommand { get; private set; }
        public ICommand ZoomOutCommand { get; private set; }
        public ICommand PrintCommand { get; private set; }
        private void CreateCommands()
        {
            // Binds the close command parameters to this view's ViewID so that closing targets
            // this viewer instance.
            CloseViewCommandParams = new Managers.Views.Commands.CommandsParameters.CloseViewCommandParams(ViewID);
            SavePDFCommand = new RelayCommand(SavePDFCommand_Execute);
            ExportExcelCommand = new RelayCommand(ExportExcelCommand_Execute);
            ChangeOrientationCommand = new RelayCommand(ChangeOrientationCommand_Execute);
            ZoomInCommand = new RelayCommand(ZoomInCommand_Execute);
            ZoomOutCommand = new RelayCommand(ZoomOutCommand_Execute);
            PrintCommand = new RelayCommand(PrintCommand_Execute);
        }

        /// <summary>
        /// Opens a simple progress view that runs StartProcesssAsync, which completes at once. It
        /// then invokes the viewer's built-in print command synchronously and closes the progress
        /// view with the same task ID.
        /// </summary>
        private void PrintCommand_Execute(object parameter)
        {
            var progressViewActions = ServiceLocator.Current.GetService<IProgressViewActions>();
            progressViewActions.ShowProgressViewSimple(UIModel.ViewProgressTasks.ViewProgressTaskIDs.PrintingDocument, LanguageManager["Message_Wait"], LanguageManager["Report_Printing"], StartProcesssAsync);
            View.DocumentViewer.CommandDescriptors.PrintCommandDescriptor.Command.Execute(null);
            progressViewActions.CloseViewProgress(UIModel.ViewProgressTasks.ViewProgressTaskIDs.PrintingDocument);
        }

        /// <summary>
        /// Completes immediately with true; it exists to give the progress view an awaitable task.
        /// </summary>
        private async Task<bool> PrintProcesss()
        {
            return true;
        }

        /// <summary>
        /// Each click multiplies the scale by 1.3, so 1.0 becomes 1.3 and then 1.69. No upper bound
        /// is applied here.
        /// </summary>
        private void ZoomInCommand_Execute(object parameter)
        {
            this.View.DocumentViewer.ScaleFactor = View.DocumentViewer.ScaleFactor * 1.3;
        }

        /// <summary>
        /// Divides by the same 1.3 factor, so one zoom in followed by one zoom out returns to the
        /// starting scale, apart from floating-point rounding.
        /// </summary>
        private void ZoomOutCommand_Execute(object parameter)
        {
            this.View.DocumentViewer.ScaleFactor = this.View.DocumentViewer.ScaleFactor / 1.3;
        }

        /// <summary>
        /// Works for both sources, since _PDFBytes is filled in either branch of
        /// CreateDependencies; _Title is handed to the manager along with the bytes.
        /// </summary>
        private void SavePDFCommand_Execute(object parameter)
        {
            var reportManager = ServiceLocator.Current.GetService<IReportManager>();
            reportManager.SaveReportAsPDF(_PDFBytes, _Title);
        }

        /// <summary>
        /// Excel export needs the report object, so a PDF loaded from a file path exports nothing.
        /// </summary>
        private void ExportExcelCommand_Execute(object parameter)
        {
            if (_Report != null)
            {
                var reportManager = ServiceLocator.Current.GetService<IReportManager>();
                reportManager.SaveReportAsExcel(_Report, _Title, IsLandscape);
            }
        }



        /// <summary>
        /// Hands the current report and the IsLandscape value from setup to the report manager.
        /// </summary>
        private void ChangeOrientationCommand_Execute(object parameter)
        {
            var reportManager = ServiceLocator.Current.GetService<IReportManager>();
            reportManager.ChangeOrientation(_Report, IsLandscape);
        }


        /// <summary>
        /// An async void wrapper so the progress view can start the print task as a plain callback.
        /// </summary>
        private async void StartProcesssAsync()
        {
            await PrintProcesss();
        }

        #endregion

        #region - Dependencies -


        /// <summary>
        /// Reads the setup parameter and produces _PDFBytes either way: a supplied report is
        /// rendered through ReportProcessor in "PDF" format, otherwise the bytes come from
        /// param.FilePath.
        /// </summary>
        private void CreateDependencies()
        {
            var param = ParameterManager.GetParameter<SetupDocumentParameter>();
            if (param.Report != null)
            {
                _Report = param.Report;
                // InstanceReportSource wraps the in-memory ReportBook so that ReportProcessor can
                // render it without a report definition file.
                var instanceReportSource = new InstanceReportSource();
                instanceReportSource.ReportDocument = _Report;
                var reportProcessor = new ReportProcessor();
                var result = reportProcessor.RenderReport("PDF", instanceReportSource, null);
                _PDFBytes = result.DocumentBytes;
            }
            else
            {
                _PDFPath = param.FilePath;
                _PDFBytes = File.ReadAllBytes(_PDFPath);
            }
            _Title = param.Title;
            ShowSavePDF = param.ShowSavePDF;
            ShowExportExcel = param.ShowExportExcel;
            // Excel export is shown only when the parameter requests it and the license manager
            // also reports import/export as licensed.
            if (ShowExportExcel)
            {
                var _CLIQLicenseManager = ServiceLocator.Current.GetService<ICLIQLicenseManager>();
                ShowExportExcel = _CLIQLicenseManager.IsImportExportLicensed();
            }
            ShowPrint = param.ShowPrint;
            ShowPageUp = param.ShowPageUp;
            ShowPageDown = param.ShowPageDown;
            ShowCurrentPage = param.ShowCurrentPage;
            ShowTotalPage = param.ShowTotalPage;
            ShowZoomIn = param.ShowZoomIn;
            ShowZoomOut = param.ShowZoomOut;
            ShowSelectZoom = param.ShowSelectZoom;
            ShowFitPage = param.ShowFitPage;
            ShowFitWindows = param.ShowFitWindows;
            IsLandscape = param.IsLandscape;
            ShowLandscapeText = param.ShowLandscapeText;
            ShowChangeOrientation = param.ShowChangeOrientation;

            // The stream is kept open because OnDemand reading mode loads pages from it as they
            // are needed, not all at once.
            var ms = new MemoryStream(_PDFBytes);
            var settings = new FormatProviderSettings(Telerik.Windows.Documents.Fixed.FormatProviders.ReadingMode.OnDemand);
            this.PDFSource = new Telerik.Windows.Documents.Fixed.PdfDocumentSource(ms, settings);

        }
        #endregion
    }
}
