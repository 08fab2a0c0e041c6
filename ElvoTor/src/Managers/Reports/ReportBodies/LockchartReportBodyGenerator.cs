/*
 * Renders a lock chart, a grid of keys against cylinders with one coloured access square per pair,
 * into a landscape A4 PDF with iTextSharp and writes it to lockchartoutput.pdf in the temporary
 * location. GenerateLockchartReport checks the user's column settings and starts a progress task
 * whose callback runs doGenerateLockchartReport, which opens the document and lays out the pages
 * band by band. Each page comes from createGulliKeyHeader (keys as rows, cylinders as columns) or
 * createGulliHeader (the flipped layout, cylinders as rows); both call addHeader first and
 * createGulliKeyFooter last. The fields _lastGulliLine and _lastGulliCylinder are shared cursors:
 * a page builder reads them as the first key and cylinder of its page and advances them at the
 * end, so pages must be built in the order the driver loops call them.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Managers.Locations.Interfaces;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Managers.MessageDialogs.Interfaces;
using ElvoTor.Managers.Parameters.Interfaces;
using ElvoTor.Managers.Reports.DataModel;
using ElvoTor.Managers.Reports.DataModel.Lockchart;
using ElvoTor.Managers.Views.Interfaces;
using ElvoTor.Parameters.Lockchart;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.Keys;
using ElvoTor.UIModel.Columns;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Exceptions;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Media;
using iTextSharp.text;
using iTextSharp.text.pdf;
using iTextSharp.text.pdf.draw;
using Color = iTextSharp.text.BaseColor;
using Image = iTextSharp.text.Image;
using Rectangle = iTextSharp.text.Rectangle;
using GrayColor = iTextSharp.text.pdf.GrayColor;

namespace ElvoTor.Managers.Reports.ReportBodies
{

	/// <summary>
	/// Builds the lock chart PDF for one ReportInformation at a time and keeps all per-run state in
	/// fields, so two overlapping runs on one instance would share the same document and cursors.
	/// Constructing it evaluates the brush field initializers, which need Application.Current and
	/// throw when a FindResource key is missing.
	/// </summary>
	public class LockchartReportBodyGenerator
	{

		#region Services

		/// <summary>
		/// Each service below is resolved from the ServiceLocator on the first read of its property
		/// and cached in the backing field. A service registered after construction is therefore
		/// still found, and every later read returns the same instance.
		/// </summary>
		private IProgressViewActions _progressView;

		private IProgressViewActions ProgressView
		{
			get
			{
				if (_progressView == null)
				{
					_progressView = ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<IProgressViewActions>();
				}

				return _progressView;
			}
		}

		private ILanguageManager _languageManager;

		private ILanguageManager LanguageManager
		{
			get
			{
				if (_languageManager == null)
				{
					_languageManager = ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ILanguageManager>();
				}

				return _languageManager;
			}
		}

		private IParameterManager _parameterManager;

		private IParameterManager ParameterManager
		{
			get
			{
				if (_parameterManager == null)
				{
					_parameterManager = ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<IParameterManager>();
				}

				return _parameterManager;
			}
		}

		private ILocationManager _locationManager;

		private ILocationManager LocationManager
		{
			get
			{
				if (_locationManager == null)
				{
					_locationManager = ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ILocationManager>();
				}

				return _locationManager;
			}
		}

		private IViewManager _viewManager;

		private IViewManager ViewManager
		{
			get
			{
				if (_viewManager == null)
				{
					_viewManager = ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<IViewManager>();
				}

				return _viewManager;
			}
		}

		private IMessageDialogManager _messageDialogManager;

		private IMessageDialogManager MessageDialogManager
		{
			get
			{
				if (_messageDialogManager == null)
				{
					_messageDialogManager = ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<IMessageDialogManager>();
				}

				return _messageDialogManager;
			}
		}

		private ILogManager _logger;

		private ILogManager Logger
		{
			get
			{
				if (_logger == null)
				{
					_logger = ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ILogManager>();
				}

				return _logger;
			}
		}

		#endregion

		#region Variables

		/// <summary>
		/// Report input set by GenerateLockchartReport; doGenerateLockchartReport writes the chosen
		/// page ranges into it, and every page builder reads its key and cylinder lists from it.
		/// </summary>
		private ReportInformation _reportInformation;

		/// <summary>
		/// Document of the run in progress; set in doGenerateLockchartReport and reset to null in
		/// its finally block, so the page builders are only valid while a run is active.
		/// </summary>
		private Document _document;

		/// <summary>
		/// Writer bound to _document; its DirectContent receives every absolutely positioned table,
		/// access-square template, watermark and footer text.
		/// </summary>
		private PdfWriter _writer;

		/// <summary>
		/// Index of the first key not yet placed in the current band. Page builders start from it
		/// and store the advanced position at their end; the driver loops reset or restore it
		/// between bands, and the finally block sets it back to 0.
		/// </summary>
		private int _lastGulliLine = 0;

		/// <summary>
		/// Index of the first cylinder not yet placed, handled like _lastGulliLine: read at the
		/// start of a page, advanced at its end, reset or restored by the driver loops.
		/// </summary>
		private int _lastGulliCylinder = 0;

		/// <summary>
		/// Report timestamp copied from the header information at the start of each run and printed
		/// in the date cell of every page header.
		/// </summary>
		private DateTime _reportDateTime;

		/// <summary>
		/// Logo chunk built once per run when logo bytes are present, then added to every page by
		/// addHeader.
		/// </summary>
		private Chunk _companyLogo;

		#endregion

		#region Colors

		/// <summary>
		/// Row backgrounds per key item type. TryFindResource returns null when the key is missing,
		/// and such a null is only touched later, when a cell reads brush.Color.
		/// </summary>
		private readonly SolidColorBrush KeyLineBrush = (Application.Current.TryFindResource("KeyLineStandardIconColor") as SolidColorBrush);

		private readonly SolidColorBrush KeyGroupBrush = (Application.Current.TryFindResource("KeyGroupStandardIconColor") as SolidColorBrush);

		private readonly SolidColorBrush MechanicalKeyBrush = (Application.Current.TryFindResource("MechanicalKeyStandardIconColor") as SolidColorBrush);

		private readonly SolidColorBrush ElectronicKeyBrush = (Application.Current.TryFindResource("ElectronicKeyStandardIconColor") as SolidColorBrush);

		/// <summary>
		/// Icon text colours per key type. These use FindResource, which throws
		/// ResourceNotFoundException during construction when a key is missing, unlike the
		/// TryFindResource brushes above.
		/// </summary>
		private readonly SolidColorBrush KeyLineIconBrush = (Application.Current.FindResource("KeyLineIconColor") as SolidColorBrush);

		private readonly SolidColorBrush KeyGroupIconBrush = (Application.Current.FindResource("KeyGroupIconColor") as SolidColorBrush);

		private readonly SolidColorBrush MechanicalKeyIconBrush = (Application.Current.FindResource("MechanicalKeyIconColor") as SolidColorBrush);

		private readonly SolidColorBrush ElectronicKeyIconBrush = (Application.Current.FindResource("ElectronicKeyIconColor") as SolidColorBrush);

		/// <summary>
		/// Backgrounds for plain cylinders, grouped cylinders and cylinder groups, also chosen per
		/// item type in both layouts.
		/// </summary>
		private readonly SolidColorBrush CylinderBackgroundBrush = (Application.Current.TryFindResource("CylinderBackgroundStandardColor") as SolidColorBrush);

		private readonly SolidColorBrush CylinderGroupedBackgroundBrush = (Application.Current.TryFindResource("CylinderGroupedBackgroundStandardColor") as SolidColorBrush);

		private readonly SolidColorBrush CylinderGroupBackgroundBrush = (Application.Current.TryFindResource("CylinderGroupBackgroundStandardColor") as SolidColorBrush);

		/// <summary>
		/// Colours for the characters of a cylinder's Type string in the index column; which
		/// character selects which brush is decided in the page builders.
		/// </summary>
		private readonly SolidColorBrush I_PASBrush = (Application.Current.FindResource("A1Brush") as SolidColorBrush);

		private readonly SolidColorBrush II_PASBrush = (Application.Current.FindResource("A2Brush") as SolidColorBrush);

		private readonly SolidColorBrush IV_PASBrush = (Application.Current.FindResource("A4Brush") as SolidColorBrush);

		#endregion

		#region Private variables

		/// <summary>
		/// Fill and outline colours for the access squares, chosen per AccessType in the grid code
		/// of both page builders.
		/// </summary>
		private Color YELLOW = Color.Yellow;

		private Color BLACK = Color.Black;

		private Color LIGHT_GRAY = Color.LightGray;

		private Color WHITE = Color.White;

		private Color PINK = Color.Pink;

		/// <summary>
		/// 0x14 is 20 points: the left indentation of every header paragraph written by addHeader.
		/// </summary>
		private float CHUNK_KEY_MARGIN_LEFT = 0x14;

		/// <summary>
		/// Bottom padding of a cylinder's index cell; grouped cylinders use
		/// CHUNK_GROUPED_MARGIN_BOTTOM (13) instead of 5, so they sit indented along the rotated
		/// text. createGulliHeader reuses both values as left padding when cylinders are rows.
		/// </summary>
		private float CHUNK_CYLINDER_MARGIN_BOTTOM = 5;

		private float CHUNK_GROUPED_MARGIN_BOTTOM = 13;

		/// <summary>
		/// Left padding of a key's icon cell by item type: 5 for key lines, 13 for key groups and
		/// mechanical keys, 21 for electronic keys, so the list shows the key hierarchy as
		/// indentation. In the flipped layout the same values become the bottom padding of the
		/// rotated icon cells.
		/// </summary>
		private float CHUNK_KEYLINE_MARGIN_LEFT = 5;

		private float CHUNK_MECHANICAL_MARGIN_LEFT = 13;

		private float CHUNK_KEYGROUP_MARGIN_LEFT = 13;

		private float CHUNK_ELECTRONIC_MARGIN_LEFT = 21;

		/// <summary>
		/// Minimum or fixed height of list-table cells, both for the label row and for each key or
		/// cylinder row.
		/// </summary>
		private float CHUNK_KEY_HEIGHT = 16;

		/// <summary>
		/// Side length of an access square in points; the grid table is also made this much, plus
		/// 3, narrower than the header strip above it.
		/// </summary>
		private float CHUNK_ACCESS_HEIGHT = 12;

		/// <summary>
		/// Half of CHUNK_ACCESS_HEIGHT: the x position where a double access square splits into its
		/// A and B halves, and the minimum height of a grid cell.
		/// </summary>
		private float CHUNK_CYLINDER_SINGLE_HEIGHT = 6;

		/// <summary>
		/// Width budget for a full strip of MAX_CYLINDERS columns, about 16.8 points per column; it
		/// shrinks by 101 points for every list field beyond three.
		/// </summary>
		private float CHUNK_CYLINDER_WIDTH = 520;

		/// <summary>
		/// Width of a list table that has at most two fields, and the base x offset of the header
		/// strip when the list has fewer than four fields.
		/// </summary>
		private float CHUNK_HEADER_WIDTH = 300;

		/// <summary>
		/// Strip columns per page when the list has three fields, label column included; each extra
		/// field removes five. For three fields: 31 columns, 30 of them for items.
		/// </summary>
		private int MAX_CYLINDERS = 31;

		/// <summary>
		/// Grid rows per page when the strip has three header fields; each extra field removes
		/// three. For five fields: 20 - 3 * 2 = 14 rows.
		/// </summary>
		private int MAX_KEYS = 20;

		private int FONT_SIZE = 8;

		#endregion

		public LockchartReportBodyGenerator()
		{
		}

		/// <summary>
		/// Returns false without starting anything when either column configuration has seven or
		/// more fields; otherwise hands doGenerateLockchartReport to the progress view and returns
		/// true. True only says that ShowProgressView returned without throwing; failures inside
		/// the task itself go through ThrowProgressException.
		/// </summary>
		public bool GenerateLockchartReport(ReportInformation reportInfo)
        {
            // Column settings are looked up for the current system and the authenticated user, so
            // both must be set in ProgramContext before this is called.
            ColumnsDataModel gulliKeysColumns = ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<IColumnsService>().GetColumnsByUser(ColumnsSection.LockchartKeys, ProgramContext.Current.System.CurrentSystem.ID, ProgramContext.Current.Authentication.AuthenticatedUser.ID);
            ColumnsDataModel gulliCylindersColumns = ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<IColumnsService>().GetColumnsByUser(ColumnsSection.LockchartCylinders, ProgramContext.Current.System.CurrentSystem.ID, ProgramContext.Current.Authentication.AuthenticatedUser.ID);

            // Seven or more key fields are refused with an information message before any file is
            // created.
            if (gulliKeysColumns.Fields.Count >= 7) {
                MessageDialogManager.ShowInformation(LanguageManager[BRISANIA.Int.Communication.Analysis.Gulliexport_SaveExcel_max_keyColumns]);
                return false;
            }
            if (gulliCylindersColumns.Fields.Count >= 7)
            {
                MessageDialogManager.ShowInformation(LanguageManager[BRISANIA.Int.Communication.Analysis.Gulliexport_SaveExcel_max_CylinderColumns]);
                return false;
            }
            try
            {
                // Stored before the progress view starts because the callback takes no arguments
                // and reads its input from this field.
                _reportInformation = reportInfo;
                // Starts the progress task for this task ID with generateLockchartReportCallback
                // as the work to run.
                ProgressView.ShowProgressView(ViewProgressTaskIDs.GeneratingLockchartReport, LanguageManager[BRISANIA.Int.Communication.Exception.common_ProgressViewText], true, LanguageManager[BRISANIA.Int.Communication.Analysis.LocalSlid_Generating_lockchart_report], generateLockchartReportCallback, true);

                return true;
            }
            catch (TargetInvocationException tex)
            {
                // An exception wrapped in TargetInvocationException is logged by its inner
                // exception and then sorted by type: CustomException shows its own user text,
                // OperationCanceledException an informational cancel notice, anything else a
                // generic error.
                Logger.LogException(tex.InnerException);
                if(tex.InnerException is CustomException)
                {
                    MessageDialogManager.ShowError((tex.InnerException as CustomException).ToUserText());
                    return false;
                }
                if(tex.InnerException is OperationCanceledException)
                {
                    MessageDialogManager.ShowInformation(LanguageManager[BRISANIA.Int.Main.Global.Main_Statements_OperationCanceled]);
                    return false;
                }
                MessageDialogManager.ShowError(LanguageManager[BRISANIA.Int.Inspector.LocalAccess.ImportSignalFileError]);
                return false;

            }catch(Exception ex){
                // Any other exception is logged as it is and reported with the same generic error
                // message; the method then returns false.
                Logger.LogException(ex);
                MessageDialogManager.ShowError(LanguageManager[BRISANIA.Int.Inspector.LocalAccess.ImportSignalFileError]);
                return false;
            }
        }

		/// <summary>
		/// Runs inside the progress task: reads the page ranges, sizes the watermark font, computes
		/// the page total for the progress bar, then builds every page in band order and closes the
		/// PDF. The finally block finishes a half-written document, closes the stream and resets
		/// both cursors; every exception, cancellation included, is passed to
		/// ThrowProgressException for this task.
		/// </summary>
		private void doGenerateLockchartReport()
		{
			try
			{
                _reportDateTime = _reportInformation.HeaderInformation.ReportDateAndTime;
				// The stored range parameter sets the progress total and is copied into the report
				// so addHeader can print the ranges on each page.
				LockchartReportResultParameter lrrp = ParameterManager.GetParameter<LockchartReportResultParameter>();
                _reportInformation.FirstHorizontal = lrrp.FirstHorizontal;
                _reportInformation.FirstVertical = lrrp.FirstVertical;
                _reportInformation.LastHorizontal = lrrp.LastHorizontal;
                _reportInformation.LastVertical = lrrp.LastVertical;

                // Only used to ask IsDealerVersionLicensed; when it returns true, each page gets
                // the semi-transparent watermark text.
                Managers.License.Interfaces.ICLIQLicenseManager BRISANIALicenseManager = ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<Managers.License.Interfaces.ICLIQLicenseManager>();

                // Watermark font: 40-point bold Helvetica in light gray (0.8), replaced by 28, 32,
                // 35, 37 or 45 points for the five language IDs checked below; the last matching
                // check wins.
                Font font = new Font(Font.HELVETICA, 40, Font.BOLD, new GrayColor(0.8f));
                if (LanguageManager.IDLanguage == BRISANIA.Int.Communication.Analysis.Gulliexport_SaveExcel_PropertyType_Res7)
                {
                    font = new Font(Font.HELVETICA, 28, Font.BOLD, new GrayColor(0.8f));
                }

                if (LanguageManager.IDLanguage == BRISANIA.Int.Communication.Analysis.Gulliexport_SaveExcel_PropertyType_Res2)
				{
					font = new Font(Font.HELVETICA, 32, Font.BOLD, new GrayColor(0.8f));
				}

                if (LanguageManager.IDLanguage == BRISANIA.Int.Communication.Analysis.Gulliexport_SaveExcel_PropertyType_Res8)
                {
                    font = new Font(Font.HELVETICA, 35, Font.BOLD, new GrayColor(0.8f));
                }

                if (LanguageManager.IDLanguage == BRISANIA.Int.Communication.Analysis.Gulliexport_SaveExcel_PropertyType_Res3)
				{
					font = new Font(Font.HELVETICA, 37, Font.BOLD, new GrayColor(0.8f));
				}

                if (LanguageManager.IDLanguage == BRISANIA.Int.Communication.Analysis.Gulliexport_SaveExcel_PropertyType_Res6)
                {
                    font = new Font(Font.HELVETICA, 45, Font.BOLD, new GrayColor(0.8f));
                }

                // Logo bytes are optional; when present the image is scaled to fit a 60 by 60
                // point box and wrapped in a chunk here once, rather than on every page.
                byte[] image = _reportInformation.HeaderInformation.CompanyLogo;
                if (image != null)
                {
                    var companyLogo = iTextSharp.text.Image.GetInstance(image);
                    companyLogo.ScaleToFit(60, 60);
                    _companyLogo = new Chunk(companyLogo, 0, 0);
                }

				// First estimate with 30 cylinders and 20 keys per page; both branches below
				// compute the counts again from the column settings.
				int horizontalCount = (int)Math.Ceiling(((double)(lrrp.LastHorizontal - lrrp.FirstHorizontal + 1) / (MAX_CYLINDERS - 1)));
				int verticalCount = (int)Math.Ceiling(((double)(lrrp.LastVertical - lrrp.FirstVertical + 1) / MAX_KEYS));

                // Read again here because the number of items per page depends on how many fields
                // each list shows.
                ColumnsDataModel gulliKeysColumns = ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<IColumnsService>().GetColumnsByUser(ColumnsSection.LockchartKeys, ProgramContext.Current.System.CurrentSystem.ID, ProgramContext.Current.Authentication.AuthenticatedUser.ID);
                ColumnsDataModel gulliCylindersColumns = ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<IColumnsService>().GetColumnsByUser(ColumnsSection.LockchartCylinders, ProgramContext.Current.System.CurrentSystem.ID, ProgramContext.Current.Authentication.AuthenticatedUser.ID);

                int CHUNK_PER_GULLIPAGE = 0;
                int CHUNK_PER_KEYPAGE = 0;

                // Flipped layout: cylinders are rows and keys are columns, so cylinder fields
                // reduce the key columns per page and key fields the cylinder rows.
                if (ServiceLocator.Current.GetService<IUserConfigurationService>().UserConfiguration.Lockchart.Flipped)
				{
                    // Items across per page: 31 - 5 * (fields - 3) - 1, or - 4 for seven fields.
                    // Example: five cylinder fields give 31 - 10 - 1 = 20 keys across.
                    if(gulliCylindersColumns.Fields.Count == 7){
                        CHUNK_PER_GULLIPAGE = MAX_CYLINDERS - 5 * (gulliCylindersColumns.Fields.Count - 3) -4 ;
                    } else {
                        CHUNK_PER_GULLIPAGE = MAX_CYLINDERS - 5 * (gulliCylindersColumns.Fields.Count - 3) -1;
                    }

                    // Rows per page: 20 - 3 * (fields - 3), minus one more for seven fields.
                    // Example: three key fields give 20 cylinder rows, five give 14.
                    if (gulliKeysColumns.Fields.Count == 7)
                    {
                        CHUNK_PER_KEYPAGE = MAX_KEYS - 3 * (gulliKeysColumns.Fields.Count - 3) - (gulliKeysColumns.Fields.Count - 6);
                    } else {
                        CHUNK_PER_KEYPAGE = MAX_KEYS - 3 * (gulliKeysColumns.Fields.Count - 3);
                    }

					// Pages needed in each direction, rounded up. Example: a range of 1 to 45 with
					// 20 per page gives ceil(45 / 20) = 3.
					horizontalCount = (int)Math.Ceiling(((double)(lrrp.LastHorizontal - lrrp.FirstHorizontal + 1) / CHUNK_PER_GULLIPAGE));
					verticalCount = (int)Math.Ceiling(((double)(lrrp.LastVertical - lrrp.FirstVertical + 1) / CHUNK_PER_KEYPAGE));
				}
				else
				{
                    // Normal layout: the same formulas with the roles swapped, so key fields limit
                    // the cylinder columns and cylinder fields limit the key rows.
                    if (gulliKeysColumns.Fields.Count == 7)
                    {
                        CHUNK_PER_GULLIPAGE = MAX_CYLINDERS - 5 * (gulliKeysColumns.Fields.Count - 3) - 4;
                    }
                    else
                    {
                        CHUNK_PER_GULLIPAGE = MAX_CYLINDERS - 5 * (gulliKeysColumns.Fields.Count - 3) - 1;
                    }

                    if (gulliCylindersColumns.Fields.Count == 7)
                    {
                        CHUNK_PER_KEYPAGE = MAX_KEYS - 3 * (gulliCylindersColumns.Fields.Count - 3) - (gulliCylindersColumns.Fields.Count - 6);
                    }
                    else
                    {
                        CHUNK_PER_KEYPAGE = MAX_KEYS - 3 * (gulliCylindersColumns.Fields.Count - 3);
                    }

                    horizontalCount = (int)Math.Ceiling(((double)(lrrp.LastHorizontal - lrrp.FirstHorizontal + 1) / CHUNK_PER_GULLIPAGE));
                    verticalCount = (int)Math.Ceiling(((double)(lrrp.LastVertical - lrrp.FirstVertical + 1) / CHUNK_PER_KEYPAGE));
				}


				// Total pages, used only as the progress bar maximum and in the page n of m text.
				// Example: 3 across by 2 down gives 6.
				int count = horizontalCount * verticalCount;
				int progress = 0;

				float waterMarkTransparency = 0.5f;

				// Fixed file name, so each run overwrites the previous output; FileMode.Create
				// truncates an existing file.
				string tmpPath = Path.Combine(LocationManager.GetTemporaryLocation(), "lockchartoutput.pdf");

				// docOpened and docClosed let the finally block close the document exactly once,
				// and only when Open has succeeded.
				bool docOpened = false;
				bool docClosed = false;

				_document = null;
				FileStream fs = null;

				try
				{
					ProgressView.CancelIfNeeded(ViewProgressTaskIDs.GeneratingLockchartReport);

					fs = new FileStream(tmpPath, FileMode.Create);

                    // A4 with 2-point margins; the rotated page size must be set before Open so
                    // that the very first page is already landscape.
                    _document = new Document(PageSize.A4, 2, 2, 2, 2);

					ProgressView.CancelIfNeeded(ViewProgressTaskIDs.GeneratingLockchartReport);

					bool rotated = _document.SetPageSize(PageSize.A4.Rotate());

					ProgressView.CancelIfNeeded(ViewProgressTaskIDs.GeneratingLockchartReport);

					// The writer must be attached before Open; from then on everything added to
					// _document or to DirectContent is written to fs.
					_writer = PdfWriter.GetInstance(_document, fs);
					_document.Open();
					docOpened = true;


					// Flipped layout. The first page is band 1, page A1, built from the first
					// cylinder block and the first key block.
					if (ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<IUserConfigurationService>().UserConfiguration.Lockchart.Flipped)
					{
						int currentHorizontal = 1;
						int currentVertical = 1;

						ProgressView.CancelIfNeeded(ViewProgressTaskIDs.GeneratingLockchartReport);
						ProgressView.SetProgressViewBarMode(ViewProgressTaskIDs.GeneratingLockchartReport, true, false);
						string progressString = LanguageManager[BRISANIA.Int.Communication.Analysis.LocalSlid_Generating_lockchart_report_pages];

						ProgressView.SetProgressViewTextAndProgressBarData(ViewProgressTaskIDs.GeneratingLockchartReport, String.Format(progressString, progress + 1, count), 0, count, progress);

						// Page A1 starts from cursors 0 and 0 and leaves them pointing past the
						// keys and cylinders it placed.
						createGulliHeader(currentHorizontal, currentVertical);
						currentHorizontal++;
						progress++;

						ProgressView.SetProgressViewTextAndProgressBarData(ViewProgressTaskIDs.GeneratingLockchartReport, String.Format(progressString, progress + 1, count), 0, count, progress);

						ProgressView.CancelIfNeeded(ViewProgressTaskIDs.GeneratingLockchartReport);

						// Rest of the first cylinder band: one page per key block until every key
						// has been placed. _lastGulliCylinder is reset on each pass so every page
						// of this band starts at cylinder 0.
						while (_reportInformation.LockchartKeys.Count > _lastGulliLine)
						{
							ProgressView.CancelIfNeeded(ViewProgressTaskIDs.GeneratingLockchartReport);

							_lastGulliCylinder = 0;

							// The watermark is drawn on the page that is still open, the one just
							// finished, before NewPage starts the next one.
							if (BRISANIALicenseManager.IsDealerVersionLicensed())
							{
								//Create watermark
								PdfContentByte cb = _writer.DirectContent;
								//Create new graphics state
								PdfGState state = new PdfGState();
								// Fill opacity 0.5 applies to the watermark text drawn after
								// SetGState on this content layer.
								state.FillOpacity = waterMarkTransparency;
								cb.SetGState(state);
								//Add watermark text
								ColumnText.ShowTextAligned(cb, Element.ALIGN_BOTTOM, new Phrase(LanguageManager[BRISANIA.Int.Communication.Analysis.Gulliexport_SaveExcel_Demo], font), 60f, 30f, 40f);

							}

							bool MyPageAdded = _document.NewPage();
							createGulliHeader(currentHorizontal, currentVertical);
							currentHorizontal++;
							ProgressView.SetProgressViewTextAndProgressBarData(ViewProgressTaskIDs.GeneratingLockchartReport, String.Format(progressString, progress + 1, count), 0, count, progress);
							progress++;
						}
						// Following bands 2, 3 and so on each repeat the whole key sweep for the
						// next cylinder block.
						currentVertical = 2;
						while (_reportInformation.LockchartCylinders.Count > _lastGulliCylinder)
						{
							currentHorizontal = 1;
							ProgressView.CancelIfNeeded(ViewProgressTaskIDs.GeneratingLockchartReport);

							// Each band restarts at key 0 and remembers its first cylinder in
							// tmpCylinder, so all pages in the band show the same cylinder block.
							_lastGulliLine = 0;
							int tmpCylinder = _lastGulliCylinder;

							while (_reportInformation.LockchartKeys.Count > _lastGulliLine)
							{
								ProgressView.CancelIfNeeded(ViewProgressTaskIDs.GeneratingLockchartReport);

								// Page builders advance _lastGulliCylinder; restoring it keeps the
								// cylinder block fixed across the band, and the value left by the
								// band's last page becomes the start of the next band.
								_lastGulliCylinder = tmpCylinder;

								if (BRISANIALicenseManager.IsDealerVersionLicensed())
								{
									//Create watermark
									PdfContentByte cb = _writer.DirectContent;
									//Create new graphics state
									PdfGState state = new PdfGState();
									state.FillOpacity = waterMarkTransparency;
									cb.SetGState(state);
									//Add watermark text
									ColumnText.ShowTextAligned(cb, Element.ALIGN_BOTTOM, new Phrase(LanguageManager[BRISANIA.Int.Communication.Analysis.Gulliexport_SaveExcel_Demo], font), 60f, 30f, 40f);

								}

								bool MyPageAdded = _document.NewPage();
								createGulliHeader(currentHorizontal, currentVertical);
								currentHorizontal++;
								ProgressView.SetProgressViewTextAndProgressBarData(ViewProgressTaskIDs.GeneratingLockchartReport, String.Format(progressString, progress + 1, count), 0, count, progress);
								progress++;
							}
							currentVertical++;
						}

						ProgressView.CancelIfNeeded(ViewProgressTaskIDs.GeneratingLockchartReport);
						ProgressView.SetProgressViewBarMode(ViewProgressTaskIDs.GeneratingLockchartReport, true, true);

						ProgressView.SetProgressViewText(ViewProgressTaskIDs.GeneratingLockchartReport, LanguageManager[BRISANIA.Int.Communication.Analysis.LocalSlid_Generating_lockchart_report], "");

						// Closing the document writes the end of the PDF; docClosed keeps the
						// finally block from closing it again.
						_document.Close();
						docClosed = true;

						ProgressView.CloseViewProgress(ViewProgressTaskIDs.GeneratingLockchartReport);

					}
					else
					{
						// Normal layout: the same band walk with roles swapped, cylinder blocks
						// across and key blocks down.
						int currentHorizontal = 1;
						int currentVertical = 1;

						ProgressView.SetProgressViewBarMode(ViewProgressTaskIDs.GeneratingLockchartReport, true, false);
						string progressString = LanguageManager[BRISANIA.Int.Communication.Analysis.LocalSlid_Generating_lockchart_report_pages];
						ProgressView.SetProgressViewTextAndProgressBarData(ViewProgressTaskIDs.GeneratingLockchartReport, String.Format(progressString, progress + 1, count), 0, count, progress);

						createGulliKeyHeader(currentHorizontal, currentVertical);
						currentHorizontal++;
						progress++;

						ProgressView.SetProgressViewTextAndProgressBarData(ViewProgressTaskIDs.GeneratingLockchartReport, String.Format(progressString, progress + 1, count), 0, count, progress);

						ProgressView.CancelIfNeeded(ViewProgressTaskIDs.GeneratingLockchartReport);

						// First key band: one page per cylinder block until every cylinder has
						// been placed, with _lastGulliLine reset to 0 each time so all pages show
						// the first key block.
						while (_reportInformation.LockchartCylinders.Count > _lastGulliCylinder)
						{
							ProgressView.CancelIfNeeded(ViewProgressTaskIDs.GeneratingLockchartReport);

							_lastGulliLine = 0;
							if (BRISANIALicenseManager.IsDealerVersionLicensed())
							{
								//Create watermark
								PdfContentByte cb = _writer.DirectContent;
								//Create new graphics state
								PdfGState state = new PdfGState();
								state.FillOpacity = waterMarkTransparency;
								cb.SetGState(state);
								//Add watermark text
								ColumnText.ShowTextAligned(cb, Element.ALIGN_BOTTOM, new Phrase(LanguageManager[BRISANIA.Int.Communication.Analysis.Gulliexport_SaveExcel_Demo], font), 60f, 30f, 40f);

							}
							bool MyPageAdded = _document.NewPage();
							createGulliKeyHeader(currentHorizontal, currentVertical);
							currentHorizontal++;
							ProgressView.SetProgressViewTextAndProgressBarData(ViewProgressTaskIDs.GeneratingLockchartReport, String.Format(progressString, progress + 1, count), 0, count, progress);
							progress++;
						}
						currentVertical = 2;
						// Later key bands repeat the cylinder sweep; tmpLine keeps the band's
						// first key fixed, and the advance left by the last page of the band
						// starts the next band.
						while (_reportInformation.LockchartKeys.Count > _lastGulliLine)
						{
							currentHorizontal = 1;
							ProgressView.CancelIfNeeded(ViewProgressTaskIDs.GeneratingLockchartReport);

							_lastGulliCylinder = 0;
							int tmpLine = _lastGulliLine;

							while (_reportInformation.LockchartCylinders.Count > _lastGulliCylinder)
							{
								ProgressView.CancelIfNeeded(ViewProgressTaskIDs.GeneratingLockchartReport);

								_lastGulliLine = tmpLine;

								if (BRISANIALicenseManager.IsDealerVersionLicensed())
								{
									//Create watermark
									PdfContentByte cb = _writer.DirectContent;
									//Create new graphics state
									PdfGState state = new PdfGState();
									state.FillOpacity = waterMarkTransparency;
									cb.SetGState(state);
									//Add watermark text
									ColumnText.ShowTextAligned(cb, Element.ALIGN_BOTTOM, new Phrase(LanguageManager[BRISANIA.Int.Communication.Analysis.Gulliexport_SaveExcel_Demo], font), 60f, 30f, 40f);

								}
								bool MyPageAdded = _document.NewPage();
								createGulliKeyHeader(currentHorizontal, currentVertical);
								currentHorizontal++;
								ProgressView.SetProgressViewTextAndProgressBarData(ViewProgressTaskIDs.GeneratingLockchartReport, String.Format(progressString, progress + 1, count), 0, count, progress);
								progress++;
							}

							currentVertical++;
						}
						ProgressView.CancelIfNeeded(ViewProgressTaskIDs.GeneratingLockchartReport);
						ProgressView.SetProgressViewBarMode(ViewProgressTaskIDs.GeneratingLockchartReport, true, true);
						ProgressView.SetProgressViewText(ViewProgressTaskIDs.GeneratingLockchartReport, LanguageManager[BRISANIA.Int.Communication.Analysis.LocalSlid_Generating_lockchart_report], "");

						// Extra watermark for the last page, which no later NewPage call reaches.
						if (BRISANIALicenseManager.IsDealerVersionLicensed())
						{
							//Create watermark
							PdfContentByte cb = _writer.DirectContent;
							//Create new graphics state
							PdfGState state = new PdfGState();
							state.FillOpacity = waterMarkTransparency;
							cb.SetGState(state);
							//Add watermark text
							ColumnText.ShowTextAligned(cb, Element.ALIGN_BOTTOM, new Phrase(LanguageManager[BRISANIA.Int.Communication.Analysis.Gulliexport_SaveExcel_Demo], font), 60f, 30f, 40f);

						}

						_document.Close();
						docClosed = true;

						ProgressView.CloseViewProgress(ViewProgressTaskIDs.GeneratingLockchartReport);
					}

				}
				finally
				{
					// Runs on success, cancel or failure: a document that was opened but not
					// closed is closed here so its content is finished, then the stream is closed.
					if (_document != null)
					{
						if (docOpened && !docClosed)
						{
							_document.Close();
						}
						_document = null;
					}
					if (fs != null)
                    {
                        fs.Close();
                    }
                    // Cursors go back to 0 so a later run on this instance starts at the first key
                    // and cylinder.
                    _lastGulliCylinder = 0;
					_lastGulliLine = 0;
				}
			}
			catch (Exception tex)
			{
				// Every failure, cancellation included, is handed to the progress view under this
				// task ID.
				ProgressView.ThrowProgressException(ViewProgressTaskIDs.GeneratingLockchartReport, tex);
			}
		}

		/// <summary>
		/// Builds one page of the normal layout: the key list on the left, the rotated cylinder
		/// header strip across the top, and the access grid where they meet. It starts from
		/// _lastGulliLine and _lastGulliCylinder, sets them to the first unplaced key and cylinder
		/// at the end, and adds a page label from aktHor (letters) and aktVer (number).
		/// </summary>
		private void createGulliKeyHeader(int aktHor, int aktVer)
		{
			// Header paragraphs go in first, into the document flow; everything after them is
			// positioned absolutely on DirectContent.
			addHeader();
            // Column settings are read again on each page, so labels and layout follow the user's
            // current selection.
            ColumnsDataModel gulliKeysColumns = ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<IColumnsService>().GetColumnsByUser(ColumnsSection.LockchartKeys, ProgramContext.Current.System.CurrentSystem.ID, ProgramContext.Current.Authentication.AuthenticatedUser.ID);
			ColumnsDataModel gulliCylindersColumns = ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<IColumnsService>().GetColumnsByUser(ColumnsSection.LockchartCylinders, ProgramContext.Current.System.CurrentSystem.ID, ProgramContext.Current.Authentication.AuthenticatedUser.ID);
			int keyRows = gulliKeysColumns.Fields.Count;
			int cylinderRows = gulliCylindersColumns.Fields.Count;

            // Spaltenueberschriften
            string[] keyHeaders = new string[0];
            string[] cylinderHeaders = new string[0];

			// Key fields keep their configured order, left to right.
			for (int i = 0; i < keyRows; i++)
			{
				Array.Resize(ref keyHeaders, keyHeaders.Length + 1);
                keyHeaders[keyHeaders.Length - 1] = gulliKeysColumns.Fields[i].Name;
			}

			// Cylinder fields are reversed: the strip's rows run top to bottom, so the first
			// configured field ends up in the bottom row, next to the grid.
			for (int i = cylinderRows - 1; i >= 0; i--)
			{
				Array.Resize(ref cylinderHeaders, cylinderHeaders.Length + 1);
                cylinderHeaders[cylinderHeaders.Length - 1] = gulliCylindersColumns.Fields[i].Name;
			}

			Font fontBold = new Font(Font.HELVETICA, FONT_SIZE, Font.BOLD);
			Font fontNormal = new Font(Font.HELVETICA, FONT_SIZE, Font.NORMAL);

			PdfPTable gulliHeader = new PdfPTable(keyHeaders.Length);
			gulliHeader.WidthPercentage = 50;
			gulliHeader.HorizontalAlignment = Element.ALIGN_LEFT;
			// Locked absolute width of 100 points per key field, at least 300. Example: four
			// fields give 400 points.
			gulliHeader.TotalWidth = (keyRows > 2) ? 100 * keyRows : 300;
			gulliHeader.LockedWidth = true;

			gulliHeader.DefaultCell.Border = 0;

			// Spaltenbreiten
			float[] gulliHeaderWidths = new float[keyHeaders.Length];
			// Relative widths: with up to three fields the icon column gets 10 and the others 30,
			// so icon, name and marking over 300 points become about 43, 129 and 129; with more
			// fields, icon and status get 5 and the others 10. Columns are recognised by their
			// localized header text.
			for (int i = 0; i < keyRows; i++)
			{
				if (keyRows < 4)
				{
					if (keyHeaders[i] == LanguageManager[BRISANIA.Int.Communication.Analysis.Gulliexport_SaveExcel_KeyColumn_Icon])
					{
						gulliHeaderWidths[i] = 10f;
					}
					else
					{
						gulliHeaderWidths[i] = 30f;
					}
				}
                else if (keyHeaders[i] == LanguageManager[BRISANIA.Int.Communication.Analysis.Gulliexport_SaveExcel_KeyColumn_Icon] ||
                        keyHeaders[i] == LanguageManager[BRISANIA.Int.Communication.Analysis.Gulliexport_SaveExcel_KeyColumn_Status])
				{
					gulliHeaderWidths[i] = 5f;
				}
				else
				{
					gulliHeaderWidths[i] = 10f;
				}
			}
			gulliHeader.SetWidths(gulliHeaderWidths);

			ProgressView.CancelIfNeeded(ViewProgressTaskIDs.GeneratingLockchartReport);

			// Ueberschriften hinzufuegen
			for (int i = 0; i < keyRows; i++)
			{
				ProgressView.CancelIfNeeded(ViewProgressTaskIDs.GeneratingLockchartReport);

                PdfPCell cell = new PdfPCell(new Phrase(keyHeaders[i], fontBold));
				cell.Border = 0;
				cell.MinimumHeight = CHUNK_KEY_HEIGHT;
				gulliHeader.AddCell(cell);
			}

			// Marks the label row as header; WriteSelectedRows(0, -1) below still writes it
			// together with the data rows.
			gulliHeader.HeaderRows = 1;

			// firstKey counts up for each key placed on this page and becomes the new
			// _lastGulliLine at the end.
			int firstKey = _lastGulliLine;
			SolidColorBrush color = null;

            int counter = _lastGulliLine;
			while (counter < _reportInformation.LockchartKeys.Count)
			{
				ProgressView.CancelIfNeeded(ViewProgressTaskIDs.GeneratingLockchartReport);

				// Row limit per page depends on the cylinder field count: 20 - 3 * (n - 3), one
				// fewer for seven fields. Example: three cylinder fields give 20 rows, five give
				// 14.
				if (cylinderRows == 7)
				{
					if (firstKey >= _lastGulliLine + MAX_KEYS - 3 * (cylinderRows - 3) - (cylinderRows - 6))
					{
						break;
					}
				}
				else if (cylinderRows > 7)
				{
					if (firstKey >= _lastGulliLine + MAX_KEYS - 3 * (cylinderRows - 3) - (cylinderRows - 6) - 1)
					{
						break;
					}
				}
				else
				{
					if (firstKey >= _lastGulliLine + MAX_KEYS - 3 * (cylinderRows - 3))
					{
						break;
					}
				}
				LockchartKeyReportItem key = _reportInformation.LockchartKeys[counter];

				SolidColorBrush brush = null;
				// Background brush, icon colour and left padding follow the item type, so the icon
				// column indents key groups and mechanical keys by 13 points and electronic keys
				// by 21.
				float MarginLeft = CHUNK_KEYLINE_MARGIN_LEFT;

				if (key.Key.ID.ItemType == KeyListItemType.KeyLine)
				{
					brush = KeyLineBrush;
					color = KeyLineIconBrush;
				}
				if (key.Key.ID.ItemType == KeyListItemType.KeyGroup)
				{
					brush = KeyGroupBrush;
					color = KeyGroupIconBrush;
					MarginLeft = CHUNK_KEYGROUP_MARGIN_LEFT;
				}
				if (key.Key.ID.ItemType == KeyListItemType.MechanicalKey)
				{
					brush = MechanicalKeyBrush;
					MarginLeft = CHUNK_MECHANICAL_MARGIN_LEFT;
					color = MechanicalKeyIconBrush;
				}
				if (key.Key.ID.ItemType == KeyListItemType.ElectronicKey)
				{
					MarginLeft = CHUNK_ELECTRONIC_MARGIN_LEFT;
					brush = ElectronicKeyBrush;
					color = ElectronicKeyIconBrush;
				}

				// Status Zeichnen
				if (key.Key.Status == KeyStatus.Broken || key.Key.Status == KeyStatus.Lost)
				{
					// Broken or lost keys get the defunct background in every cell of the row
					// instead of their type colour.
					brush = Application.Current.FindResource("DefunctAccessBackgroundColor") as SolidColorBrush;
				}

				// Daten hinzufuegen
				for (int i = 0; i < keyRows; i++)
				{
					ProgressView.CancelIfNeeded(ViewProgressTaskIDs.GeneratingLockchartReport);

					// Icon column: key lines and key groups show their ItemType text in the type
					// colour; other keys show ItemTypeImage scaled into 15 by 15 points, or an
					// empty cell when there is no image.
					if (keyHeaders[i] == LanguageManager[BRISANIA.Int.Communication.Analysis.Gulliexport_SaveExcel_KeyColumn_Icon])
					{
                        if ((key.Key is KeyListItemKeyLineAdapter) || (key.Key is KeyListItemKeyGroupAdapter))
						{
							Font fontImage = new Font(Font.HELVETICA, FONT_SIZE, Font.BOLD, new Color(color.Color.R, color.Color.G, color.Color.B));
							PdfPCell cell4 = new PdfPCell(new Phrase(key.ItemType, fontImage));
							cell4.Border = 0;
							cell4.VerticalAlignment = Element.ALIGN_CENTER;
							cell4.FixedHeight = CHUNK_KEY_HEIGHT;
							cell4.BackgroundColor = new Color(brush.Color.R, brush.Color.G, brush.Color.B);
							cell4.PaddingLeft = MarginLeft;
							gulliHeader.AddCell(cell4);
						}
						else
						{
							Font fontImage = new Font(Font.HELVETICA, FONT_SIZE, Font.BOLD, new Color(color.Color.R, color.Color.G, color.Color.B));
							PdfPCell cell4 = new PdfPCell(new Phrase());
							byte[] image = key.ItemTypeImage;
							if (image != null)
							{
								var itemTypeImage = iTextSharp.text.Image.GetInstance(image);
								itemTypeImage.ScaleToFit(15, 15);
								cell4 = new PdfPCell(itemTypeImage);
							}
							cell4.Border = 0;
							cell4.BackgroundColor = new Color(brush.Color.R, brush.Color.G, brush.Color.B);
							cell4.PaddingLeft = MarginLeft;
							gulliHeader.AddCell(cell4);
						}
					}
					else
					{
						// Any key status other than HandedOut, InStock or Archived is printed in
						// red.
						Font fontBlackNormal = new Font(Font.HELVETICA, FONT_SIZE, Font.NORMAL);

						if (key.Key.Status != KeyStatus.HandedOut && key.Key.Status != KeyStatus.InStock && key.Key.Status != KeyStatus.Archived)
						{
							fontBlackNormal = new Font(Font.HELVETICA, FONT_SIZE, Font.NORMAL, Color.Red);
						}

						// Name is the default text; a later matching header replaces the cell, so
						// a header that matches none of the checks shows the key name.
						PdfPCell cell3 = new PdfPCell(new Phrase(key.Name, fontBlackNormal));
                        if (keyHeaders[i] == LanguageManager[BRISANIA.Int.Communication.Analysis.Gulliexport_SaveExcel_KeyColumn_Marking])
                        {
							cell3 = new PdfPCell(new Phrase(key.Marking, fontBlackNormal));
						}
                        if (keyHeaders[i] == LanguageManager[BRISANIA.Int.Communication.Analysis.Gulliexport_SaveExcel_KeyColumn_AlternativeMarking])
                        {
							cell3 = new PdfPCell(new Phrase(key.AltMarking, fontBlackNormal));
						}
                        if (keyHeaders[i] == LanguageManager[BRISANIA.Int.Communication.Analysis.HandOut_PersonFirstName])
                        {
							cell3 = new PdfPCell(new Phrase(key.KeyHolderFirstName, fontBlackNormal));
						}
                        if (keyHeaders[i] == LanguageManager[BRISANIA.Int.Communication.Analysis.HandOut_PersonLastName])
                        {
							cell3 = new PdfPCell(new Phrase(key.KeyHolderLastName, fontBlackNormal));
						}
                        if (keyHeaders[i] == LanguageManager[BRISANIA.Int.Communication.Analysis.HandOut_PersonFullName])
                        {
							cell3 = new PdfPCell(new Phrase(key.KeyHolderFullName, fontBlackNormal));
						}
                        if (keyHeaders[i] == LanguageManager[BRISANIA.Int.Communication.Analysis.Gulliexport_SaveExcel_KeyColumn_Status])
                        {
							cell3 = new PdfPCell(new Phrase(key.Status, fontBlackNormal));
						}
                        if (keyHeaders[i] == LanguageManager[BRISANIA.Int.Communication.Analysis.HandOut_RegDate])
                        {
							cell3 = new PdfPCell(new Phrase(key.HandOutDateTime, fontBlackNormal));
						}
                        if (keyHeaders[i] == LanguageManager[BRISANIA.Int.Communication.Analysis.HandOut_PersonReturnDate])
                        {
							cell3 = new PdfPCell(new Phrase(key.HandInDateTime, fontBlackNormal));
						}
                        if (keyHeaders[i] == LanguageManager[BRISANIA.Int.Communication.Analysis.Gulliexport_SaveExcel_KeyColumn_DeviceType])
                        {
							cell3 = new PdfPCell(new Phrase(key.DeviceType, fontBlackNormal));
						}
						cell3.Border = 0;
						cell3.VerticalAlignment = Element.ALIGN_CENTER;
						cell3.FixedHeight = CHUNK_KEY_HEIGHT;
						cell3.BackgroundColor = new Color(brush.Color.R, brush.Color.G, brush.Color.B);
						gulliHeader.AddCell(cell3);
					}

					ProgressView.CancelIfNeeded(ViewProgressTaskIDs.GeneratingLockchartReport);
				}

				firstKey++;
				counter++;
			}

			fontNormal = new Font(Font.HELVETICA, FONT_SIZE, Font.NORMAL);

            ProgressView.CancelIfNeeded(ViewProgressTaskIDs.GeneratingLockchartReport);

            // The list starts below the rotated cylinder strip: 220 points down for up to three
            // cylinder fields, plus 60 per extra field. Example: five fields give 340.
            float height = (cylinderRows < 4 ? 220f : 220f + 60 * (cylinderRows - 3));
			float gulliY = gulliHeader.WriteSelectedRows(0, -1, _document.Left + 20, _document.Top - height, _writer.DirectContent);

            ProgressView.CancelIfNeeded(ViewProgressTaskIDs.GeneratingLockchartReport);

            // Strip width and column count shrink with the key list: 520 - 101 * (keyRows - 3)
            // points and 31 - 5 * (keyRows - 3) columns, one fewer for six fields and three fewer
            // for seven. Example: four key fields give 419 points and 26 columns.
            float gulliHeaderWidth = CHUNK_CYLINDER_WIDTH - 101f * (keyRows - 3);
			int columnCount = MAX_CYLINDERS - 5 * (keyRows - 3);
			if (keyRows == 6) columnCount--;
			if (keyRows == 7) columnCount = columnCount - 3;
			// Near the end of the cylinders the strip is cut to the remaining count plus one label
			// column, at 520 / 31 points per column. Example: 10 cylinders left give 11 columns
			// and about 184.5 points.
			if (_reportInformation.LockchartCylinders.Count - _lastGulliCylinder < columnCount)
			{
				ProgressView.CancelIfNeeded(ViewProgressTaskIDs.GeneratingLockchartReport);

				columnCount = _reportInformation.LockchartCylinders.Count - _lastGulliCylinder + 1;
                gulliHeaderWidth = columnCount * CHUNK_CYLINDER_WIDTH / MAX_CYLINDERS;
			}

			PdfPTable lCylinders = new PdfPTable(columnCount);

			lCylinders.WidthPercentage = 20;
			lCylinders.HorizontalAlignment = Element.ALIGN_LEFT;
			lCylinders.TotalWidth = gulliHeaderWidth;

			lCylinders.DefaultCell.Border = 0;

			// Spaltenbreiten
			float[] gulliCHWidths = new float[columnCount];

            ProgressView.CancelIfNeeded(ViewProgressTaskIDs.GeneratingLockchartReport);

            // Equal relative widths, so every strip column gets the same share of the total width.
            for (int i = 0; i < gulliCHWidths.Length; i++)
			{
				ProgressView.CancelIfNeeded(ViewProgressTaskIDs.GeneratingLockchartReport);

				gulliCHWidths[i] = 1.5f;
			}

			lCylinders.SetWidths(gulliCHWidths);

			int firstCylinder = _lastGulliCylinder;

			// Kopf beschriften
			for (int j = 0; j < cylinderRows; j++)
			{
                PdfPCell cell = new PdfPCell(new Phrase(cylinderHeaders[j], fontBold));
				cell.Rotation = 90;
				cell.FixedHeight = 60f;
				cell.Border = 0;
				lCylinders.AddCell(cell);

				ProgressView.CancelIfNeeded(ViewProgressTaskIDs.GeneratingLockchartReport);

				// firstCylinder restarts for every row; after the last row it holds the first
				// cylinder not shown, which becomes the next _lastGulliCylinder.
				firstCylinder = _lastGulliCylinder;
				int cylinderIndex = firstCylinder;
                while (cylinderIndex < _reportInformation.LockchartCylinders.Count)
				{
					ProgressView.CancelIfNeeded(ViewProgressTaskIDs.GeneratingLockchartReport);

					// Cylinders per row: 31 - 5 * (keyRows - 3) - 1, or minus 2 for six and minus
					// 4 for seven fields, in each case one less than the full columnCount because
					// of the label cell. Example: three key fields allow 30.
					if (keyRows == 6)
					{
						if (firstCylinder == _lastGulliCylinder + MAX_CYLINDERS - 5 * (keyRows - 3) - 2)
						{
							break;
						}
					}
					else if (keyRows == 7)
					{
						if (firstCylinder == _lastGulliCylinder + MAX_CYLINDERS - 5 * (keyRows - 3) - 4)
						{
							break;
						}
					}
					else
					{
						if (firstCylinder == _lastGulliCylinder + MAX_CYLINDERS - 5 * (keyRows - 3) - 1)
						{
							break;
						}
					}


					LockchartCylinderReportItem cylinder = _reportInformation.LockchartCylinders[cylinderIndex];
					PdfPCell cylinderCell = null;
					SolidColorBrush brush = null;
					float marginBottom = CHUNK_CYLINDER_MARGIN_BOTTOM;

					// Index column: the first two characters of cylinder.Type are drawn as two
					// coloured phrases, each compared with three language-resource lookups, with a
					// leading space mapped to I_PASBrush. Type needs at least two characters,
					// otherwise Substring throws.
					if (cylinderHeaders[j] == LanguageManager[BRISANIA.Int.Communication.Analysis.Gulliexport_SaveExcel_IndexColumn])
					{
						if (cylinder.Type.Substring(0, 1).Equals(LanguageManager["Ӂ"]))
						{
							color = I_PASBrush;
						}
						if (cylinder.Type.Substring(0, 1).Equals(" "))
						{
							color = I_PASBrush;
						}
						if (cylinder.Type.Substring(0, 1).Equals(LanguageManager["Ӆ"]))
						{
							color = II_PASBrush;
						}
						if (cylinder.Type.Substring(0, 1).Equals(LanguageManager["Ӈ"]))
						{
							color = IV_PASBrush;
						}

						Font fontA = new Font(Font.HELVETICA, FONT_SIZE, Font.BOLD, new Color(color.Color.R, color.Color.G, color.Color.B));
						Phrase pA = new Phrase(cylinder.Type.Substring(0, 1), fontA);

						if (cylinder.Type.Substring(1, 1).Equals(LanguageManager["Ӂ"]))
						{
							color = I_PASBrush;
						}
						if (cylinder.Type.Substring(1, 1).Equals(LanguageManager["Ӆ"]))
						{
							color = II_PASBrush;
						}
						if (cylinder.Type.Substring(1, 1).Equals(LanguageManager["Ӈ"]))
						{
							color = IV_PASBrush;
						}
						fontA = new Font(Font.HELVETICA, FONT_SIZE, Font.BOLD, new Color(color.Color.R, color.Color.G, color.Color.B));
						Phrase pA2 = new Phrase(cylinder.Type.Substring(1, 1), fontA);
                        // Appending pA2 to pA puts both separately coloured characters into one
                        // cell.
                        bool addPhrase = pA.Add(pA2);

						cylinderCell = new PdfPCell(pA);
						cylinderCell.Rotation = 90;
						cylinderCell.Border = 0;
						// When the index is the only cylinder field its cell takes the full
						// 210-point strip height, otherwise 35.
						if (cylinderRows == 1)
						{
							cylinderCell.FixedHeight = 210f;
						}
						else
						{
							cylinderCell.FixedHeight = 35f;
						}
						marginBottom = CHUNK_CYLINDER_MARGIN_BOTTOM;

						brush = CylinderBackgroundBrush;

                        // Group and grouped cylinders get their own backgrounds; grouped ones also
                        // get 13 points of bottom padding instead of 5, which indents them along
                        // the rotated text.
                        if (cylinder.Cylinder.ID.ItemType == CylinderListItemType.CylinderGroup)
						{
                            brush = CylinderGroupBackgroundBrush;
						}
						if (cylinder.Cylinder.ID.ItemType == CylinderListItemType.CylinderGrouped)
						{
							brush = CylinderGroupedBackgroundBrush;
							marginBottom = CHUNK_GROUPED_MARGIN_BOTTOM;
						}
						// Status Zeichnen
						if (cylinder.Cylinder.Status == CylinderStatus.Broken || cylinder.Cylinder.Status == CylinderStatus.Lost)
						{
							brush = Application.Current.FindResource("DefunctAccessBackgroundColor") as SolidColorBrush;
						}

						cylinderCell.BackgroundColor = new Color(brush.Color.R, brush.Color.G, brush.Color.B);
						cylinderCell.PaddingBottom = marginBottom;
						lCylinders.AddCell(cylinderCell);
					}
					else
					{
						// Cylinder status other than Archived, InStock or Installed is printed in
						// red.
						fontNormal = new Font(Font.HELVETICA, FONT_SIZE, Font.NORMAL);

						if (cylinder.Cylinder.Status != CylinderStatus.Archived && cylinder.Cylinder.Status != CylinderStatus.InStock && cylinder.Cylinder.Status != CylinderStatus.Installed)
						{
							fontNormal = new Font(Font.HELVETICA, FONT_SIZE, Font.NORMAL, Color.Red);
						}

                        // Each field has a fixed rotated height: 95 for the name, 60 for markings,
                        // status and second name, 35 for colour and the two dimensions.
                        if (cylinderHeaders[j] == LanguageManager[BRISANIA.Int.Communication.Analysis.Gulliexport_SaveExcel_CylinderColumn_name])
                        {
							cylinderCell = new PdfPCell(new Phrase(cylinder.Name, fontNormal));
							cylinderCell.FixedHeight = 95f;
						}
                        if (cylinderHeaders[j] == LanguageManager[BRISANIA.Int.Communication.Analysis.Gulliexport_SaveExcel_CylinderColumn_Marking])
                        {
							cylinderCell = new PdfPCell(new Phrase(cylinder.Marking, fontNormal));
							cylinderCell.FixedHeight = 60f;
						}
                        if (cylinderHeaders[j] == LanguageManager[BRISANIA.Int.Communication.Analysis.Gulliexport_SaveExcel_CylinderColumn_AlternativeMarking])
                        {
							cylinderCell = new PdfPCell(new Phrase(cylinder.AltMarking, fontNormal));
							cylinderCell.FixedHeight = 60f;
						}
                        if (cylinderHeaders[j] == LanguageManager[BRISANIA.Int.Communication.Analysis.Gulliexport_SaveExcel_CylinderColumn_Colour])
                        {
							cylinderCell = new PdfPCell(new Phrase(cylinder.Color, fontNormal));
							cylinderCell.FixedHeight = 35f;
						}
                        if (cylinderHeaders[j] == LanguageManager[BRISANIA.Int.Communication.Analysis.Gulliexport_SaveExcel_CylinderColumn_Status])
                        {
							cylinderCell = new PdfPCell(new Phrase(cylinder.Status, fontNormal));
							cylinderCell.FixedHeight = 60f;
						}
                        if (cylinderHeaders[j] == LanguageManager[BRISANIA.Int.Communication.Analysis.Gulliexport_SaveExcel_CylinderColumn_DimensionA])
                        {
							cylinderCell = new PdfPCell(new Phrase(cylinder.LengthA, fontNormal));
							cylinderCell.FixedHeight = 35f;
						}
                        if (cylinderHeaders[j] == LanguageManager[BRISANIA.Int.Communication.Analysis.Gulliexport_SaveExcel_CylinderColumn_DimensionB])
                        {
							cylinderCell = new PdfPCell(new Phrase(cylinder.LengthB, fontNormal));
							cylinderCell.FixedHeight = 35f;
						}
                        if (cylinderHeaders[j] == LanguageManager[BRISANIA.Int.Communication.Analysis.Gulliexport_SaveExcel_CylinderColumn_Secondname])
                        {
							cylinderCell = new PdfPCell(new Phrase(cylinder.SecondName, fontNormal));
							cylinderCell.FixedHeight = 60f;
						}
						// With fewer than four key fields and no name field among the cylinder
						// fields, the non-index cells share 155 points equally. Example: index,
						// marking and status give 155 / 2 = 77.5 each.
						if (keyRows < 4)
						{
                            if (!(cylinderHeaders.Contains(LanguageManager[BRISANIA.Int.Communication.Analysis.Gulliexport_SaveExcel_CylinderColumn_name])))
							{
                                if (cylinderHeaders[j] != LanguageManager[BRISANIA.Int.Communication.Analysis.Gulliexport_SaveExcel_IndexColumn])
								{
									cylinderCell.FixedHeight = 155f / (cylinderHeaders.Length - 1);
								}
							}
						}

						cylinderCell.Rotation = 90;
						cylinderCell.Border = 0;

						brush = CylinderBackgroundBrush;

                        if (cylinder.Cylinder.ID.ItemType == CylinderListItemType.CylinderGroup)
						{
                            brush = CylinderGroupBackgroundBrush;
						}
						if (cylinder.Cylinder.ID.ItemType == CylinderListItemType.CylinderGrouped)
						{
							brush = CylinderGroupedBackgroundBrush;
						}
						// Status Zeichnen
						if (cylinder.Cylinder.Status == CylinderStatus.Broken || cylinder.Cylinder.Status == CylinderStatus.Lost)
						{
							brush = Application.Current.FindResource("DefunctAccessBackgroundColor") as SolidColorBrush;
						}

						cylinderCell.BackgroundColor = new Color(brush.Color.R, brush.Color.G, brush.Color.B);

						lCylinders.AddCell(cylinderCell);
					}
					firstCylinder++;
					cylinderIndex++;
				}

				ProgressView.CancelIfNeeded(ViewProgressTaskIDs.GeneratingLockchartReport);
			}

            // The strip starts right of the key list, 304 points for up to three key fields and
            // 101 per field otherwise, and 22 points below the page top.
            float offset = (keyRows < 4 ? CHUNK_HEADER_WIDTH + 4f : 101 * keyRows);
			float gulliX = lCylinders.WriteSelectedRows(0, -1, _document.LeftMargin + offset, _document.PageSize.Height - 22, _writer.DirectContent);

			ProgressView.CancelIfNeeded(ViewProgressTaskIDs.GeneratingLockchartReport);

			// The grid has no label column, so it uses columnCount - 1 equal columns and is 15
			// points narrower than the strip.
			PdfPTable lKeys = new PdfPTable(columnCount - 1);

			lKeys.WidthPercentage = 20;
			lKeys.HorizontalAlignment = Element.ALIGN_LEFT;
			lKeys.TotalWidth = gulliHeaderWidth - CHUNK_ACCESS_HEIGHT - 3;

			lKeys.DefaultCell.Border = 0;

			// Spaltenbreiten
			float[] gulliKeyWidths = new float[columnCount - 1];
			for (int i = 0; i < gulliKeyWidths.Length; i++)
			{
				ProgressView.CancelIfNeeded(ViewProgressTaskIDs.GeneratingLockchartReport);

				gulliKeyWidths[i] = 1.5f;
			}

			lKeys.SetWidths(gulliKeyWidths);

			IAccessesService accessService = ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<IAccessesService>();
			ObservableCollection<Accesses> accesses = accessService.GetAccessesBySystem(ProgramContext.Current.System.CurrentSystem.ID);

			// Keys per page down: 20 - 3 * (cylinderRows - 3), minus 1 for seven and 2 for eight
			// fields, and never more than the total number of keys.
			int breakValue = MAX_KEYS - 3 * (cylinderRows - 3);

			if (cylinderRows == 7)
			{
				breakValue = MAX_KEYS - 3 * (cylinderRows - 3) - 1;
			}
			if (cylinderRows == 8)
			{
				breakValue = MAX_KEYS - 3 * (cylinderRows - 3) - 2;
			}
			if (_reportInformation.LockchartKeys.Count < breakValue)
			{
				breakValue = _reportInformation.LockchartKeys.Count;
			}

			// Schluessel
			for (int i = 0; i < breakValue; i++)
			{
				ProgressView.CancelIfNeeded(ViewProgressTaskIDs.GeneratingLockchartReport);

				// Stops when the keys from the band start run out or the row counter reaches the
				// cap computed from _lastGulliLine and the cylinder field count.
				if (i + _lastGulliLine >= _reportInformation.LockchartKeys.Count || i == _lastGulliLine + MAX_KEYS - 2 * (cylinderRows - 3))
				{
					break; // Alle Schluessel ausgegeben
				}
				// Also stops when the position-based index i + breakValue * (aktVer - 1) would
				// pass the last key.
				if (i + breakValue * (aktVer - 1) > _reportInformation.LockchartKeys.Count - 1)
				{
					break; //  Keine Schluessel mehr vorhanden
				}

				// Zylinder
				for (int j = 0; j < columnCount - 1; j++)
				{
					// tmpLimit is the per-page cylinder count when more cylinders exist than one
					// page holds, otherwise columnCount; it only feeds the index of the cylinder
					// used for status shading.
					int tmpLimit = 0;

					if (keyRows == 7)
					{
						if (_reportInformation.LockchartCylinders.Count > MAX_CYLINDERS - 5 * (keyRows - 3) - 4)
						{
							tmpLimit = MAX_CYLINDERS - 5 * (keyRows - 3) - 4;
						}
						else
						{
							tmpLimit = columnCount;
						}
					}
					else
					{
						if (_reportInformation.LockchartCylinders.Count > MAX_CYLINDERS - 5 * (keyRows - 3) - 1)
						{
							tmpLimit = MAX_CYLINDERS - 5 * (keyRows - 3) - 1; // Anzahl Default Zylinderspalten
						}
						else
						{
							tmpLimit = columnCount;
						}
					}

					// k and cyl are taken by page position (aktHor, aktVer) and used only to shade
					// broken or lost pairs; the access itself comes from the cursor-based entries
					// below.
					KeyListItemAdapter k = _reportInformation.LockchartKeys[i + breakValue * (aktVer - 1)].Key;

					SolidColorBrush keyBrush = (SolidColorBrush)Application.Current.FindResource("DefunctAccessBackgroundColor");

					CylinderListItemAdapter cyl = _reportInformation.LockchartCylinders[j + (tmpLimit - 1) * (aktHor - 1)].Cylinder;

					ProgressView.CancelIfNeeded(ViewProgressTaskIDs.GeneratingLockchartReport);

					Accesses access = null;

					// Access rows by key type: electronic keys, key lines and key groups use their
					// own ID; a mechanical key uses the key line it belongs to, so it shows that
					// key line's accesses. Any other type leaves access null.
					if (_reportInformation.LockchartKeys[i + _lastGulliLine].Key.ID.ItemType == KeyListItemType.ElectronicKey)
					{
						access = accessService.GetAccessesByID(_reportInformation.LockchartKeys[i + _lastGulliLine].Key.IDSystem, AccessesKeyType.ElectronicKey, _reportInformation.LockchartKeys[i + _lastGulliLine].Key.ID.ID);
					}
					if (_reportInformation.LockchartKeys[i + _lastGulliLine].Key.ID.ItemType == KeyListItemType.KeyLine)
					{
						access = accessService.GetAccessesByID(_reportInformation.LockchartKeys[i + _lastGulliLine].Key.IDSystem, AccessesKeyType.KeyLine, _reportInformation.LockchartKeys[i + _lastGulliLine].Key.ID.ID);
					}
					if (_reportInformation.LockchartKeys[i + _lastGulliLine].Key.ID.ItemType == KeyListItemType.MechanicalKey)
					{
                        KeyListItemMechanicalKeyAdapter mechanicalkey = _reportInformation.LockchartKeys[i + _lastGulliLine].Key as KeyListItemMechanicalKeyAdapter;
						access = accessService.GetAccessesByID(mechanicalkey.UnderlyingMechanicalKey.IDSystem, AccessesKeyType.KeyLine, mechanicalkey.UnderlyingMechanicalKey.IDKeyLine);
					}
					if (_reportInformation.LockchartKeys[i + _lastGulliLine].Key.ID.ItemType == KeyListItemType.KeyGroup)
					{
						access = accessService.GetAccessesByID(_reportInformation.LockchartKeys[i + _lastGulliLine].Key.IDSystem, AccessesKeyType.KeyGroup, _reportInformation.LockchartKeys[i + _lastGulliLine].Key.ID.ID);
					}
					ProgressView.CancelIfNeeded(ViewProgressTaskIDs.GeneratingLockchartReport);

					// No access record: a plain 12-point square in white, or in the defunct colour
					// when the key or the cylinder is broken or lost; stroke and fill match, so no
					// outline shows.
					if (access == null)
					{
						PdfTemplate template = _writer.DirectContent.CreateTemplate(CHUNK_ACCESS_HEIGHT, CHUNK_ACCESS_HEIGHT);
						Color cellColor = WHITE;

						if (k.Status == KeyStatus.Broken || k.Status == KeyStatus.Lost)
						{
							cellColor = new Color(keyBrush.Color.R, keyBrush.Color.G, keyBrush.Color.B);
						}

						if (cyl.Status == CylinderStatus.Broken || cyl.Status == CylinderStatus.Lost)
						{
							cellColor = new Color(keyBrush.Color.R, keyBrush.Color.G, keyBrush.Color.B);
						}

						template.SetColorStroke(cellColor);
						template.SetColorFill(cellColor);
						template.MoveTo(0, 0);
						template.LineTo(CHUNK_ACCESS_HEIGHT, 0);
						template.LineTo(CHUNK_ACCESS_HEIGHT, CHUNK_ACCESS_HEIGHT);
						template.LineTo(0, CHUNK_ACCESS_HEIGHT);
						template.ClosePathFillStroke();

						template.Width = CHUNK_ACCESS_HEIGHT;
						template.Height = CHUNK_ACCESS_HEIGHT;

						// The template is wrapped as an image chunk offset 6 points up, in a cell
						// with a 6-point minimum height and -4 bottom padding.
						Chunk cTemplate3 = new Chunk(iTextSharp.text.Image.GetInstance(template), 0f, 6f);
						PdfPCell cell3 = new PdfPCell(new Phrase());
						cell3.AddElement(cTemplate3);

						ProgressView.CancelIfNeeded(ViewProgressTaskIDs.GeneratingLockchartReport);

						cell3.MinimumHeight = CHUNK_CYLINDER_SINGLE_HEIGHT;
						cell3.PaddingBottom = -4f;
						cell3.Border = 0;
						if (k.Status == KeyStatus.Broken || k.Status == KeyStatus.Lost)
						{
							cell3.BackgroundColor = new Color(keyBrush.Color.R, keyBrush.Color.G, keyBrush.Color.B);
						}
						if (cyl.Status == CylinderStatus.Broken || cyl.Status == CylinderStatus.Lost)
						{
							cell3.BackgroundColor = new Color(keyBrush.Color.R, keyBrush.Color.G, keyBrush.Color.B);
						}
						lKeys.AddCell(cell3);

						ProgressView.CancelIfNeeded(ViewProgressTaskIDs.GeneratingLockchartReport);
					}
					else
					{
						// The cylinder's AccessesIndex selects this pair's entry from the key's
						// access row.
						AccessTypes cylinderAccess = access.GetAccess(_reportInformation.LockchartCylinders[j + _lastGulliCylinder].Cylinder.AccessesIndex);

						ProgressView.CancelIfNeeded(ViewProgressTaskIDs.GeneratingLockchartReport);

						// Einzelne Schliessungen
						if (cylinderAccess.IsSingle())
						{
							// Single access: one filled square with a black outline. OFF_ON is
							// yellow, ON_OFF pink, ON and ON_ON black, OFF and OFF_OFF white,
							// Disabled light gray, any other value white.
							Color c = WHITE;
							Color pencil = BLACK;

							if (cylinderAccess.A == AccessType.OFF_ON)
							{
								c = YELLOW;
							}
							if (cylinderAccess.A == AccessType.ON_OFF)
							{
								c = PINK;
							}
							if (cylinderAccess.A == AccessType.ON_ON || cylinderAccess.A == AccessType.ON)
							{
								c = BLACK;
							}
							if (cylinderAccess.A == AccessType.OFF_OFF || cylinderAccess.A == AccessType.OFF)
							{
								c = WHITE;
							}
							if (cylinderAccess.A == AccessType.Disabled)
							{
								c = LIGHT_GRAY;
							}
							// DUMMY draws white on white, so nothing shows, or a defunct-coloured
							// square when the key or cylinder is broken or lost.
							if (cylinderAccess.A == AccessType.DUMMY)
							{
								c = WHITE;
								pencil = WHITE;
								if (k.Status == KeyStatus.Broken || k.Status == KeyStatus.Lost)
								{
									c = new Color(keyBrush.Color.R, keyBrush.Color.G, keyBrush.Color.B);
									pencil = new Color(keyBrush.Color.R, keyBrush.Color.G, keyBrush.Color.B);
								}
								if (cyl.Status == CylinderStatus.Broken || cyl.Status == CylinderStatus.Lost)
								{
									c = new Color(keyBrush.Color.R, keyBrush.Color.G, keyBrush.Color.B);
									pencil = new Color(keyBrush.Color.R, keyBrush.Color.G, keyBrush.Color.B);
								}
							}
							PdfTemplate template = _writer.DirectContent.CreateTemplate(CHUNK_ACCESS_HEIGHT, CHUNK_ACCESS_HEIGHT);
							template.SetColorStroke(pencil);
							template.SetColorFill(c);
							template.MoveTo(0, 0);
							template.LineTo(CHUNK_ACCESS_HEIGHT, 0);
							template.LineTo(CHUNK_ACCESS_HEIGHT, CHUNK_ACCESS_HEIGHT);
							template.LineTo(0, CHUNK_ACCESS_HEIGHT);
							template.ClosePathFillStroke();

							template.Width = CHUNK_ACCESS_HEIGHT;
							template.Height = CHUNK_ACCESS_HEIGHT;

							Chunk cTemplateA = new Chunk(iTextSharp.text.Image.GetInstance(template), 0f, 6f);
							PdfPCell cellA = new PdfPCell(new Phrase());
							cellA.AddElement(cTemplateA);

							ProgressView.CancelIfNeeded(ViewProgressTaskIDs.GeneratingLockchartReport);

							cellA.MinimumHeight = CHUNK_CYLINDER_SINGLE_HEIGHT;
							cellA.PaddingBottom = -4f;
							cellA.Border = 0;
							if (k.Status == KeyStatus.Broken || k.Status == KeyStatus.Lost)
							{
								cellA.BackgroundColor = new Color(keyBrush.Color.R, keyBrush.Color.G, keyBrush.Color.B);
							}
							if (cyl.Status == CylinderStatus.Broken || cyl.Status == CylinderStatus.Lost)
							{
								cellA.BackgroundColor = new Color(keyBrush.Color.R, keyBrush.Color.G, keyBrush.Color.B);
							}
							lKeys.AddCell(cellA);

							ProgressView.CancelIfNeeded(ViewProgressTaskIDs.GeneratingLockchartReport);
						}
						else
						{
							// Doppelte Schliessung
							Color c = YELLOW;

							if (cylinderAccess.A == AccessType.OFF_ON)
							{
								c = YELLOW;
							}
							if (cylinderAccess.A == AccessType.ON_OFF)
							{
								c = PINK;
							}
							if (cylinderAccess.A == AccessType.ON_ON || cylinderAccess.A == AccessType.ON)
							{
								c = BLACK;
							}
							if (cylinderAccess.A == AccessType.OFF_OFF || cylinderAccess.A == AccessType.OFF)
							{
								c = WHITE;
							}
							if (cylinderAccess.A == AccessType.Disabled)
							{
								c = LIGHT_GRAY;
							}
							PdfTemplate template = _writer.DirectContent.CreateTemplate(CHUNK_ACCESS_HEIGHT, CHUNK_ACCESS_HEIGHT);
							template.SetColorStroke(BLACK);
							template.SetColorFill(c);
							template.MoveTo(0, 0);
							template.LineTo(CHUNK_CYLINDER_SINGLE_HEIGHT, 0);
							template.LineTo(CHUNK_CYLINDER_SINGLE_HEIGHT, CHUNK_ACCESS_HEIGHT);
							template.LineTo(0, CHUNK_ACCESS_HEIGHT);
							template.Fill();

							ProgressView.CancelIfNeeded(ViewProgressTaskIDs.GeneratingLockchartReport);

							// B is mapped onto the c left from A: OFF_ON yellow, ON and ON_ON
							// black, OFF and OFF_OFF white, Disabled light gray; other B values,
							// ON_OFF included, keep A's colour. When both halves are black,
							// cPencil turns white so the divider stays visible.
							Color cPencil = BLACK;
							if (cylinderAccess.B == AccessType.OFF_ON)
							{
								c = YELLOW;
							}
							if (cylinderAccess.B == AccessType.ON_ON || cylinderAccess.B == AccessType.ON)
							{
								if (c == BLACK)
								{
									cPencil = WHITE;
								}
								c = BLACK;
							}
							if (cylinderAccess.B == AccessType.OFF_OFF || cylinderAccess.B == AccessType.OFF)
							{
								c = WHITE;
							}
							if (cylinderAccess.B == AccessType.Disabled)
							{
								c = LIGHT_GRAY;
							}
							template.SetColorStroke(BLACK);
							template.SetColorFill(c);
							template.MoveTo(CHUNK_CYLINDER_SINGLE_HEIGHT, 0);
							template.LineTo(CHUNK_ACCESS_HEIGHT, 0);
							template.LineTo(CHUNK_ACCESS_HEIGHT, CHUNK_ACCESS_HEIGHT);
							template.LineTo(CHUNK_CYLINDER_SINGLE_HEIGHT, CHUNK_ACCESS_HEIGHT);
							template.Fill();

							ProgressView.CancelIfNeeded(ViewProgressTaskIDs.GeneratingLockchartReport);


							// The outline is stroked in black around both halves; then the divider
							// at x = 6 is drawn with a 0.5-point line.
							template.MoveTo(0, 0);
							template.LineTo(CHUNK_ACCESS_HEIGHT, 0);
							template.LineTo(CHUNK_ACCESS_HEIGHT, CHUNK_ACCESS_HEIGHT);
							template.LineTo(0, CHUNK_ACCESS_HEIGHT);
							template.ClosePathStroke();

							// The divider is white only in the black-black case; otherwise it
							// keeps the current black stroke.
							if (cPencil == WHITE)
							{
								template.SetColorStroke(cPencil);
								template.SetLineWidth(0.5f);
								template.MoveTo(CHUNK_CYLINDER_SINGLE_HEIGHT, 0);
								template.LineTo(CHUNK_CYLINDER_SINGLE_HEIGHT, CHUNK_ACCESS_HEIGHT);
								template.ClosePathStroke();
							}
							else
							{
								template.SetLineWidth(0.5f);
								template.MoveTo(CHUNK_CYLINDER_SINGLE_HEIGHT, 0);
								template.LineTo(CHUNK_CYLINDER_SINGLE_HEIGHT, CHUNK_ACCESS_HEIGHT);
								template.ClosePathStroke();
							}

							template.Width = CHUNK_ACCESS_HEIGHT;
							template.Height = CHUNK_ACCESS_HEIGHT;

							Chunk cTemplateD = new Chunk(iTextSharp.text.Image.GetInstance(template), 0f, 6f);
							PdfPCell cellD = new PdfPCell(new Phrase());
							cellD.AddElement(cTemplateD);

							ProgressView.CancelIfNeeded(ViewProgressTaskIDs.GeneratingLockchartReport);

							cellD.MinimumHeight = CHUNK_CYLINDER_SINGLE_HEIGHT;
							cellD.PaddingBottom = -4f;
							cellD.Border = 0;
							if (k.Status == KeyStatus.Broken || k.Status == KeyStatus.Lost)
							{
								cellD.BackgroundColor = new Color(keyBrush.Color.R, keyBrush.Color.G, keyBrush.Color.B);
							}
							if (cyl.Status == CylinderStatus.Broken || cyl.Status == CylinderStatus.Lost)
							{
								cellD.BackgroundColor = new Color(keyBrush.Color.R, keyBrush.Color.G, keyBrush.Color.B);
							}
							lKeys.AddCell(cellD);

							ProgressView.CancelIfNeeded(ViewProgressTaskIDs.GeneratingLockchartReport);
						}
					}
				}
			}

			// Cursors advance to the first key and cylinder not yet shown, ready for the next
			// page.
			_lastGulliLine = firstKey;
			_lastGulliCylinder = firstCylinder;

			// The grid starts 235 points down, plus 60.5 per cylinder field beyond three, and 320
			// points or 20 + 100 per key field from the left margin.
			height = (cylinderRows < 4 ? 235f : 235f + (float)(60.5 * (cylinderRows - 3)));
			offset = (keyRows < 4 ? CHUNK_HEADER_WIDTH + 20f : 20 + 100 * keyRows);
			gulliX = lKeys.WriteSelectedRows(0, -1, _document.LeftMargin + offset, _document.Top - height, _writer.DirectContent);

			// The footer is drawn last, onto this page's content layer.
			createGulliKeyFooter(aktHor, aktVer);
		}

		/// <summary>
		/// Builds one page of the flipped layout, the mirror of createGulliKeyHeader: the cylinder
		/// list on the left, the rotated key header strip across the top, and the access grid with
		/// cylinders as rows and keys as columns. Cursor handling, placement and page label work
		/// the same way, with key and cylinder field counts swapped in every formula.
		/// </summary>
		private void createGulliHeader(int aktHor, int aktVer)
		{
			addHeader();
            ColumnsDataModel gulliKeysColumns = ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<IColumnsService>().GetColumnsByUser(ColumnsSection.LockchartKeys, ProgramContext.Current.System.CurrentSystem.ID, ProgramContext.Current.Authentication.AuthenticatedUser.ID);
			ColumnsDataModel gulliCylindersColumns = ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<IColumnsService>().GetColumnsByUser(ColumnsSection.LockchartCylinders, ProgramContext.Current.System.CurrentSystem.ID, ProgramContext.Current.Authentication.AuthenticatedUser.ID);
			int keyRows = gulliKeysColumns.Fields.Count;
			int cylinderRows = gulliCylindersColumns.Fields.Count;

			// Spaltenueberschriften
			string[] keyHeaders = new string[0];
			string[] cylinderHeaders = new string[0];

			// Key fields are reversed for the rotated strip, so the first configured field is in
			// the bottom row next to the grid; cylinder fields keep their order.
			for (int i = keyRows - 1; i >= 0; i--)
			{
				Array.Resize(ref keyHeaders, keyHeaders.Length + 1);
				keyHeaders[keyHeaders.Length - 1] = gulliKeysColumns.Fields[i].Name;
			}

			for (int i = 0; i < cylinderRows; i++)
			{
				Array.Resize(ref cylinderHeaders, cylinderHeaders.Length + 1);
				cylinderHeaders[cylinderHeaders.Length - 1] = gulliCylindersColumns.Fields[i].Name;
			}

			Font fontBold = new Font(Font.HELVETICA, FONT_SIZE, Font.BOLD);
			Font fontNormal = new Font(Font.HELVETICA, FONT_SIZE, Font.NORMAL);

			PdfPTable gulliHeader = new PdfPTable(cylinderHeaders.Length);
			gulliHeader.WidthPercentage = 50;
			gulliHeader.HorizontalAlignment = Element.ALIGN_LEFT;
			// 100 points per cylinder field, at least 300; the width is not locked here.
			gulliHeader.TotalWidth = (cylinderRows > 2) ? 100 * cylinderRows : 300;
			gulliHeader.LockedWidth = false;

			gulliHeader.DefaultCell.Border = 0;

			// Spaltenbreiten
			float[] gulliHeaderWidths = new float[cylinderHeaders.Length];
			// With up to three fields the index column gets 10 and the rest 30. With four or more,
			// the dimension check decides the final value: 8 for the two dimension columns and 10
			// for all others.
			for (int i = 0; i < cylinderRows; i++)
			{

				if (cylinderRows < 4)
				{
					if (cylinderHeaders[i] == LanguageManager[BRISANIA.Int.Communication.Analysis.Gulliexport_SaveExcel_IndexColumn])
					{
						gulliHeaderWidths[i] = 10f;
					}
					else
					{
						gulliHeaderWidths[i] = 30f;
					}
				}
				else
				{
					if (cylinderHeaders[i] == LanguageManager[BRISANIA.Int.Communication.Analysis.Gulliexport_SaveExcel_IndexColumn] ||
                        cylinderHeaders[i] == LanguageManager[BRISANIA.Int.Communication.Analysis.Gulliexport_SaveExcel_CylinderColumn_Colour] ||
                        cylinderHeaders[i] == LanguageManager[BRISANIA.Int.Communication.Analysis.Gulliexport_SaveExcel_CylinderColumn_Status])
					{
						gulliHeaderWidths[i] = 5f;
					}
					if (cylinderHeaders[i] == LanguageManager[BRISANIA.Int.Communication.Analysis.Gulliexport_SaveExcel_CylinderColumn_DimensionA] ||
                        cylinderHeaders[i] == LanguageManager[BRISANIA.Int.Communication.Analysis.Gulliexport_SaveExcel_CylinderColumn_DimensionB])
					{
						gulliHeaderWidths[i] = 8f;
					}
					else
					{
						gulliHeaderWidths[i] = 10f;
					}
				}
			}
			gulliHeader.SetWidths(gulliHeaderWidths);

			ProgressView.CancelIfNeeded(ViewProgressTaskIDs.GeneratingLockchartReport);

			// Ueberschriften hinzufuegen
			for (int i = 0; i < cylinderRows; i++)
			{
				ProgressView.CancelIfNeeded(ViewProgressTaskIDs.GeneratingLockchartReport);

				PdfPCell cell = new PdfPCell(new Phrase(cylinderHeaders[i], fontBold));
				cell.Border = 0;
				cell.MinimumHeight = CHUNK_KEY_HEIGHT;
				gulliHeader.AddCell(cell);
			}

			gulliHeader.HeaderRows = 1;

			int firstCylinder = _lastGulliCylinder;
			SolidColorBrush color = null;

            int counter = _lastGulliCylinder;
			while (counter < _reportInformation.LockchartCylinders.Count)
			{
				// Cylinder rows per page: 20 - 3 * (keyRows - 3), minus keyRows - 6 more above six
				// key fields. Example: three key fields give 20 rows, seven give 7.
				if (keyRows > 6)
				{
					if (firstCylinder >= _lastGulliCylinder + MAX_KEYS - 3 * (keyRows - 3) - (keyRows - 6))
					{
						break;
					}
				}
				else
				{
					if (firstCylinder >= _lastGulliCylinder + MAX_KEYS - 3 * (keyRows - 3))
					{
						break;
					}
				}
				LockchartCylinderReportItem cylinder = _reportInformation.LockchartCylinders[counter];

				// Grouped cylinders get 13 points instead of 5 as left padding of the index cell,
				// indenting them under their group.
				float MarginLeft = CHUNK_CYLINDER_MARGIN_BOTTOM;
				SolidColorBrush brush = CylinderBackgroundBrush;

                if (cylinder.Cylinder.ID.ItemType == CylinderListItemType.CylinderGroup)
				{
                    brush = CylinderGroupBackgroundBrush;
				}
				if (cylinder.Cylinder.ID.ItemType == CylinderListItemType.CylinderGrouped)
				{
					brush = CylinderGroupedBackgroundBrush;
					MarginLeft = CHUNK_GROUPED_MARGIN_BOTTOM;
				}

				// Status Zeichnen
				if (cylinder.Cylinder.Status == CylinderStatus.Broken || cylinder.Cylinder.Status == CylinderStatus.Lost)
				{
					brush = Application.Current.FindResource("DefunctAccessBackgroundColor") as SolidColorBrush;
				}

				// Daten hinzufuegen
				for (int i = 0; i < cylinderRows; i++)
				{
					ProgressView.CancelIfNeeded(ViewProgressTaskIDs.GeneratingLockchartReport);

					fontNormal = new Font(Font.HELVETICA, FONT_SIZE, Font.NORMAL);
					PdfPCell cell = new PdfPCell(new Phrase(cylinder.Name, fontNormal));
					cell.PaddingLeft = 2f;
                    // Index column: both Type characters are coloured as in the normal layout; a
                    // leading space sets I_PASBrush for both characters, because the last test
                    // before the second phrase checks the first character again.
                    if (cylinderHeaders[i] == LanguageManager[BRISANIA.Int.Communication.Analysis.Gulliexport_SaveExcel_IndexColumn])
					{
						if (cylinder.Type.Substring(0, 1).Equals(LanguageManager["Ӂ"]))
						{
							color = I_PASBrush;
						}
						if (cylinder.Type.Substring(0, 1).Equals(LanguageManager["Ӆ"]))
						{
							color = II_PASBrush;
						}
						if (cylinder.Type.Substring(0, 1).Equals(LanguageManager["Ӈ"]))
						{
							color = IV_PASBrush;
						}
						if (cylinder.Type.Substring(0, 1).Equals(" "))
						{
							color = I_PASBrush;
						}

						Font fontImage = new Font(Font.HELVETICA, FONT_SIZE, Font.BOLD, new Color(color.Color.R, color.Color.G, color.Color.B));
						Phrase pA = new Phrase(cylinder.Type.Substring(0, 1), fontImage);

						if (cylinder.Type.Substring(1, 1).Equals(LanguageManager["Ӂ"]))
						{
							color = I_PASBrush;
						}
						if (cylinder.Type.Substring(1, 1).Equals(LanguageManager["Ӆ"]))
						{
							color = II_PASBrush;
						}
						if (cylinder.Type.Substring(1, 1).Equals(LanguageManager["Ӈ"]))
						{
							color = IV_PASBrush;
						}
						if (cylinder.Type.Substring(0, 1).Equals(" "))
						{
							color = I_PASBrush;
						}

						fontImage = new Font(Font.HELVETICA, FONT_SIZE, Font.BOLD, new Color(color.Color.R, color.Color.G, color.Color.B));
						Phrase pA2 = new Phrase(cylinder.Type.Substring(1, 1), fontImage);
						bool addPhrase = pA.Add(pA2);

						cell = new PdfPCell(pA);
						cell.PaddingLeft = MarginLeft;
					}
                    if (cylinderHeaders[i] == LanguageManager[BRISANIA.Int.Communication.Analysis.Gulliexport_SaveExcel_CylinderColumn_name])
                    {
						cell = new PdfPCell(new Phrase(cylinder.Name, fontNormal));
					}
                    if (cylinderHeaders[i] == LanguageManager[BRISANIA.Int.Communication.Analysis.Gulliexport_SaveExcel_CylinderColumn_Marking])
                    {
						cell = new PdfPCell(new Phrase(cylinder.Marking, fontNormal));
					}
                    if (cylinderHeaders[i] == LanguageManager[BRISANIA.Int.Communication.Analysis.Gulliexport_SaveExcel_CylinderColumn_AlternativeMarking])
                    {
						cell = new PdfPCell(new Phrase(cylinder.AltMarking, fontNormal));
					}
                    if (cylinderHeaders[i] == LanguageManager[BRISANIA.Int.Communication.Analysis.Gulliexport_SaveExcel_CylinderColumn_Colour])
                    {
						cell = new PdfPCell(new Phrase(cylinder.Color, fontNormal));
					}
                    if (cylinderHeaders[i] == LanguageManager[BRISANIA.Int.Communication.Analysis.Gulliexport_SaveExcel_CylinderColumn_Status])
                    {
						cell = new PdfPCell(new Phrase(cylinder.Status, fontNormal));
					}
                    if (cylinderHeaders[i] == LanguageManager[BRISANIA.Int.Communication.Analysis.Gulliexport_SaveExcel_CylinderColumn_DimensionA])
                    {
						cell = new PdfPCell(new Phrase(cylinder.LengthA, fontNormal));
					}
                    if (cylinderHeaders[i] == LanguageManager[BRISANIA.Int.Communication.Analysis.Gulliexport_SaveExcel_CylinderColumn_DimensionB])
                    {
						cell = new PdfPCell(new Phrase(cylinder.LengthB, fontNormal));
					}
                    if (cylinderHeaders[i] == LanguageManager[BRISANIA.Int.Communication.Analysis.Gulliexport_SaveExcel_CylinderColumn_Secondname])
                    {
						cell = new PdfPCell(new Phrase(cylinder.SecondName, fontNormal));
					}
					if (cylinder.Cylinder.Status == CylinderStatus.Broken || cylinder.Cylinder.Status == CylinderStatus.Lost)
					{
						fontNormal = new Font(Font.HELVETICA, FONT_SIZE, Font.NORMAL, Color.Red);
					}

					cell.Border = 0;
					cell.VerticalAlignment = Element.ALIGN_CENTER;
					cell.FixedHeight = CHUNK_KEY_HEIGHT;
					cell.BackgroundColor = new Color(brush.Color.R, brush.Color.G, brush.Color.B);
					gulliHeader.AddCell(cell);
				}
				firstCylinder++;
				counter++;
			}

			fontNormal = new Font(Font.HELVETICA, FONT_SIZE, Font.NORMAL);

			ProgressView.CancelIfNeeded(ViewProgressTaskIDs.GeneratingLockchartReport);

			// List placement mirrors the normal layout, with the key field count setting the drop
			// below the strip.
			float height = (keyRows < 4 ? 220f : 220f + 60 * (keyRows - 3));
			float gulliY = gulliHeader.WriteSelectedRows(0, -1, _document.Left + 20, _document.Top - height, _writer.DirectContent);

			ProgressView.CancelIfNeeded(ViewProgressTaskIDs.GeneratingLockchartReport);

			// Key strip width and columns shrink with the cylinder list: 520 - 101 * (cylinderRows
			// - 3) points and 31 - 5 * (cylinderRows - 3) columns, three fewer above six fields;
			// near the end of the keys it is cut to the remaining count plus the label column.
			float gulliHeaderWidth = CHUNK_CYLINDER_WIDTH - 101f * (cylinderRows - 3);
			int columnCount = MAX_CYLINDERS - 5 * (cylinderRows - 3);
			if (cylinderRows > 6) columnCount = columnCount - 3;
			if (_reportInformation.LockchartKeys.Count - _lastGulliLine < columnCount)
			{
				ProgressView.CancelIfNeeded(ViewProgressTaskIDs.GeneratingLockchartReport);

				columnCount = _reportInformation.LockchartKeys.Count - _lastGulliLine + 1;
				gulliHeaderWidth = columnCount * CHUNK_CYLINDER_WIDTH / MAX_CYLINDERS;
			}

			PdfPTable lKeys = new PdfPTable(columnCount);

			lKeys.WidthPercentage = 30;
			lKeys.HorizontalAlignment = Element.ALIGN_LEFT;
			lKeys.TotalWidth = gulliHeaderWidth;

			lKeys.DefaultCell.Border = 0;

			// Spaltenbreiten
			float[] gulliKHWidths = new float[columnCount];

			ProgressView.CancelIfNeeded(ViewProgressTaskIDs.GeneratingLockchartReport);

			for (int i = 0; i < gulliKHWidths.Length; i++)
			{
				ProgressView.CancelIfNeeded(ViewProgressTaskIDs.GeneratingLockchartReport);

				gulliKHWidths[i] = 1.5f;
			}

			lKeys.SetWidths(gulliKHWidths);

			int firstKey = _lastGulliLine;

			// Kopf beschriften
			for (int j = 0; j < keyRows; j++)
			{
				PdfPCell cell = new PdfPCell(new Phrase(keyHeaders[j], fontBold));
				cell.Rotation = 90;
				cell.FixedHeight = 60f;
				cell.Border = 0;
				lKeys.AddCell(cell);

				ProgressView.CancelIfNeeded(ViewProgressTaskIDs.GeneratingLockchartReport);

				SolidColorBrush brush = null;
				// firstKey restarts for every strip row and ends at the first key not shown.
				firstKey = _lastGulliLine;
				int keyIndex = firstKey;
				while (keyIndex < _reportInformation.LockchartKeys.Count)
				{
					ProgressView.CancelIfNeeded(ViewProgressTaskIDs.GeneratingLockchartReport);

					// Keys per row: 31 - 5 * (cylinderRows - 3) - 1, or - 4 above six fields, in
					// each case one less than columnCount because of the label cell.
					if (cylinderRows > 6)
					{
						if (firstKey == _lastGulliLine + MAX_CYLINDERS - 5 * (cylinderRows - 3) - 4)
						{
							break;
						}
					}
					else
					{
						if (firstKey == _lastGulliLine + MAX_CYLINDERS - 5 * (cylinderRows - 3) - 1)
						{
							break;
						}
					}

					LockchartKeyReportItem key = _reportInformation.LockchartKeys[keyIndex];
					float marginBottom = CHUNK_KEYLINE_MARGIN_LEFT;

					// Icon row: brush, icon colour and bottom padding follow the key type (5, 13,
					// 13 and 21 points); other rows only take the type brush.
					if (keyHeaders[j] == LanguageManager[BRISANIA.Int.Communication.Analysis.Gulliexport_SaveExcel_KeyColumn_Icon])
					{
						if (key.Key.ID.ItemType == KeyListItemType.KeyLine)
						{
							brush = KeyLineBrush;
							color = KeyLineIconBrush;
						}
						if (key.Key.ID.ItemType == KeyListItemType.KeyGroup)
						{
							brush = KeyGroupBrush;
							color = KeyGroupIconBrush;
							marginBottom = CHUNK_KEYGROUP_MARGIN_LEFT;
						}
						if (key.Key.ID.ItemType == KeyListItemType.MechanicalKey)
						{
							brush = MechanicalKeyBrush;
							marginBottom = CHUNK_MECHANICAL_MARGIN_LEFT;
							color = MechanicalKeyIconBrush;
						}
						if (key.Key.ID.ItemType == KeyListItemType.ElectronicKey)
						{
							marginBottom = CHUNK_ELECTRONIC_MARGIN_LEFT;
							brush = ElectronicKeyBrush;
							color = ElectronicKeyIconBrush;
						}
					}
					else
					{
						if (key.Key.ID.ItemType == KeyListItemType.KeyLine)
						{
							brush = KeyLineBrush;
						}
						if (key.Key.ID.ItemType == KeyListItemType.KeyGroup)
						{
							brush = KeyGroupBrush;
						}
						if (key.Key.ID.ItemType == KeyListItemType.MechanicalKey)
						{
							brush = MechanicalKeyBrush;
						}
						if (key.Key.ID.ItemType == KeyListItemType.ElectronicKey)
						{
							brush = ElectronicKeyBrush;
						}
					}

					// Status Zeichnen
					if (key.Key.Status == KeyStatus.Broken || key.Key.Status == KeyStatus.Lost)
					{
						brush = Application.Current.FindResource("DefunctAccessBackgroundColor") as SolidColorBrush;
					}

					fontNormal = new Font(Font.HELVETICA, FONT_SIZE, Font.NORMAL);
					// Red text for statuses other than HandedOut, InStock or Archived applies to
					// every row except the icon row.
					if (keyHeaders[j] != LanguageManager[BRISANIA.Int.Communication.Analysis.Gulliexport_SaveExcel_KeyColumn_Icon])
					{
						if (key.Key.Status != KeyStatus.HandedOut && key.Key.Status != KeyStatus.InStock && key.Key.Status != KeyStatus.Archived)
						{
							fontNormal = new Font(Font.HELVETICA, FONT_SIZE, Font.NORMAL, Color.Red);
						}
					}

					// ItemType is the default text; the matching header checks below replace the
					// cell and set its rotated height: 95 for the name, 60 for the other fields,
					// and 35 for the icon, or 210 when the icon is the only field.
					PdfPCell keyCell = new PdfPCell(new Phrase(key.ItemType, fontNormal));
					if (keyHeaders[j] == LanguageManager[BRISANIA.Int.Communication.Analysis.Gulliexport_SaveExcel_KeyColumn_Icon])
					{
						if ((key.Key is KeyListItemKeyLineAdapter) || (key.Key is KeyListItemKeyGroupAdapter))
						{
							fontNormal = new Font(Font.HELVETICA, FONT_SIZE, Font.BOLD, new Color(color.Color.R, color.Color.G, color.Color.B));
							keyCell = new PdfPCell(new Phrase(key.ItemType, fontNormal));
						}
						else
						{
							keyCell = new PdfPCell(new Phrase());
							fontNormal = new Font(Font.HELVETICA, FONT_SIZE, Font.BOLD, new Color(color.Color.R, color.Color.G, color.Color.B));
							byte[] image = key.ItemTypeImage;
							if (image != null)
							{
								var itemTypeImage = iTextSharp.text.Image.GetInstance(image);
								itemTypeImage.ScaleToFit(15, 15);
								keyCell = new PdfPCell(itemTypeImage);
							}
						}
						if (keyRows == 1)
						{
							keyCell.FixedHeight = 210f;
						}
						else
						{
							keyCell.FixedHeight = 35f;
						}
					}
					if (keyHeaders[j] == LanguageManager[BRISANIA.Int.Communication.Analysis.Gulliexport_SaveExcel_KeyColumn_name])
					{
						keyCell = new PdfPCell(new Phrase(key.Name, fontNormal));
						keyCell.FixedHeight = 95f;
					}
					if (keyHeaders[j] == LanguageManager[BRISANIA.Int.Communication.Analysis.Gulliexport_SaveExcel_KeyColumn_Marking])
					{
						keyCell = new PdfPCell(new Phrase(key.Marking, fontNormal));
						keyCell.FixedHeight = 60f;
					}
					if (keyHeaders[j] == LanguageManager[BRISANIA.Int.Communication.Analysis.Gulliexport_SaveExcel_KeyColumn_AlternativeMarking])
					{
						keyCell = new PdfPCell(new Phrase(key.AltMarking, fontNormal));
						keyCell.FixedHeight = 60f;
					}
					if (keyHeaders[j] == LanguageManager[BRISANIA.Int.Communication.Analysis.HandOut_PersonFirstName])
					{
						keyCell = new PdfPCell(new Phrase(key.KeyHolderFirstName, fontNormal));
						keyCell.FixedHeight = 60f;
					}
					if (keyHeaders[j] == LanguageManager[BRISANIA.Int.Communication.Analysis.HandOut_PersonLastName])
					{
						keyCell = new PdfPCell(new Phrase(key.KeyHolderLastName, fontNormal));
						keyCell.FixedHeight = 60f;
					}
					if (keyHeaders[j] == LanguageManager[BRISANIA.Int.Communication.Analysis.HandOut_PersonFullName])
					{
						keyCell = new PdfPCell(new Phrase(key.KeyHolderFullName, fontNormal));
						keyCell.FixedHeight = 60f;
					}
					if (keyHeaders[j] == LanguageManager[BRISANIA.Int.Communication.Analysis.Gulliexport_SaveExcel_KeyColumn_Status])
					{
						keyCell = new PdfPCell(new Phrase(key.Status, fontNormal));
						keyCell.FixedHeight = 60f;
					}
					if (keyHeaders[j] == LanguageManager[BRISANIA.Int.Communication.Analysis.HandOut_RegDate])
					{
						keyCell = new PdfPCell(new Phrase(key.HandOutDateTime, fontNormal));
						keyCell.FixedHeight = 60f;
					}
					if (keyHeaders[j] == LanguageManager[BRISANIA.Int.Communication.Analysis.HandOut_PersonReturnDate])
					{
						keyCell = new PdfPCell(new Phrase(key.HandInDateTime, fontNormal));
						keyCell.FixedHeight = 60f;
					}
					if (keyHeaders[j] == LanguageManager[BRISANIA.Int.Communication.Analysis.Gulliexport_SaveExcel_KeyColumn_DeviceType])
					{
						keyCell = new PdfPCell(new Phrase(key.DeviceType, fontNormal));
						keyCell.FixedHeight = 60f;
					}

					// Stretching
					if (keyRows < 4)
					{
                        // With fewer than four key fields and no name field, non-icon cells share
                        // 155 points equally. Example: icon, marking and status give 77.5 each.
                        if (!(keyHeaders.Contains(LanguageManager[BRISANIA.Int.Communication.Analysis.Gulliexport_SaveExcel_KeyColumn_name])))
						{
                            if (keyHeaders[j] != LanguageManager[BRISANIA.Int.Communication.Analysis.Gulliexport_SaveExcel_KeyColumn_Icon])
							{
								keyCell.FixedHeight = 155f / (keyHeaders.Length - 1);
							}
						}
					}

					keyCell.Rotation = 90;
					keyCell.Border = 0;
					keyCell.BackgroundColor = new Color(brush.Color.R, brush.Color.G, brush.Color.B);
					// Only the icon cell gets the type-based bottom padding.
					if (keyHeaders[j] == LanguageManager[BRISANIA.Int.Communication.Analysis.Gulliexport_SaveExcel_KeyColumn_Icon])
					{
						keyCell.PaddingBottom = marginBottom;
					}
					lKeys.AddCell(keyCell);
					firstKey++;
					keyIndex++;
				}
			}

			// The strip starts right of the cylinder list, 304 points or 101 per cylinder field
			// from four fields on, and 22 points below the page top.
			float offset = (cylinderRows < 4 ? CHUNK_HEADER_WIDTH + 4f : 101 * cylinderRows);
			float gulliX = lKeys.WriteSelectedRows(0, -1, _document.LeftMargin + offset, _document.PageSize.Height - 22, _writer.DirectContent);

			ProgressView.CancelIfNeeded(ViewProgressTaskIDs.GeneratingLockchartReport);

			// Grid without a label column: one column per key shown in the strip, 15 points
			// narrower than it.
			PdfPTable lCylinders = new PdfPTable(columnCount - 1);

			lCylinders.HorizontalAlignment = Element.ALIGN_LEFT;
			lCylinders.TotalWidth = gulliHeaderWidth - CHUNK_ACCESS_HEIGHT - 3;

			lCylinders.DefaultCell.Border = 0;

			// Spaltenbreiten
			float[] gulliCHWidths = new float[columnCount - 1];
			for (int i = 0; i < gulliCHWidths.Length; i++)
			{
				ProgressView.CancelIfNeeded(ViewProgressTaskIDs.GeneratingLockchartReport);

				gulliCHWidths[i] = 1.5f;
			}

			lCylinders.SetWidths(gulliCHWidths);

			IAccessesService accessService = ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<IAccessesService>();
			ObservableCollection<Accesses> accesses = accessService.GetAccessesBySystem(ProgramContext.Current.System.CurrentSystem.ID);

			// Cylinder rows down: 20 - 3 * (keyRows - 3), minus 1 for seven and 2 above seven key
			// fields, capped at the number of cylinders.
			int breakKeyValue = MAX_KEYS - 3 * (keyRows - 3);
			if (keyRows == 7)
			{
				breakKeyValue = MAX_KEYS - 3 * (keyRows - 3) - 1;
			}
			if (keyRows > 7)
			{
				breakKeyValue = MAX_KEYS - 3 * (keyRows - 3) - 2;
			}
			if (_reportInformation.LockchartCylinders.Count < breakKeyValue)
			{
				breakKeyValue = _reportInformation.LockchartCylinders.Count;
			}

			// Zylinder
			for (int i = 0; i < breakKeyValue; i++)
			{
				ProgressView.CancelIfNeeded(ViewProgressTaskIDs.GeneratingLockchartReport);

				if (i + _lastGulliCylinder >= _reportInformation.LockchartCylinders.Count || i == _lastGulliCylinder + MAX_KEYS - 2 * (keyRows - 3))
				{
					break; // Alle Zylinder ausgegeben
				}
				if (i + breakKeyValue * (aktVer - 1) > _reportInformation.LockchartCylinders.Count - 1)
				{
					break; //  Keine Zylinder mehr vorhanden
				}

				// Schlüssel
				for (int j = 0; j < columnCount - 1; j++)
				{
					// cyl comes from the page position and only shades broken or lost pairs; k and
					// the access row come from the key cursor, and the access entry from cylinder
					// i + _lastGulliCylinder.
					CylinderListItemAdapter cyl = _reportInformation.LockchartCylinders[i + breakKeyValue * (aktVer - 1)].Cylinder;
					KeyListItemAdapter k = _reportInformation.LockchartKeys[j + _lastGulliLine].Key;

					SolidColorBrush keyBrush = (SolidColorBrush)Application.Current.FindResource("DefunctAccessBackgroundColor");


					ProgressView.CancelIfNeeded(ViewProgressTaskIDs.GeneratingLockchartReport);

					Accesses access = null;

					if (_reportInformation.LockchartKeys[j + _lastGulliLine].Key.ID.ItemType == KeyListItemType.ElectronicKey)
					{
						access = accessService.GetAccessesByID(_reportInformation.LockchartKeys[j + _lastGulliLine].Key.IDSystem, AccessesKeyType.ElectronicKey, _reportInformation.LockchartKeys[j + _lastGulliLine].Key.ID.ID);
					}
					if (_reportInformation.LockchartKeys[j + _lastGulliLine].Key.ID.ItemType == KeyListItemType.KeyLine)
					{
						access = accessService.GetAccessesByID(_reportInformation.LockchartKeys[j + _lastGulliLine].Key.IDSystem, AccessesKeyType.KeyLine, _reportInformation.LockchartKeys[j + _lastGulliLine].Key.ID.ID);
					}
					if (_reportInformation.LockchartKeys[j + _lastGulliLine].Key.ID.ItemType == KeyListItemType.MechanicalKey)
					{
						// Mechanical keys use the accesses of their key line, as in the normal
						// layout.
						KeyListItemMechanicalKeyAdapter mechanicalkey = (KeyListItemMechanicalKeyAdapter)_reportInformation.LockchartKeys[j + _lastGulliLine].Key;
						access = accessService.GetAccessesByID(_reportInformation.LockchartKeys[j + _lastGulliLine].Key.IDSystem, AccessesKeyType.KeyLine, mechanicalkey.UnderlyingMechanicalKey.IDKeyLine);
					}
					if (_reportInformation.LockchartKeys[j + _lastGulliLine].Key.ID.ItemType == KeyListItemType.KeyGroup)
					{
						access = accessService.GetAccessesByID(_reportInformation.LockchartKeys[j + _lastGulliLine].Key.IDSystem, AccessesKeyType.KeyGroup, _reportInformation.LockchartKeys[j + _lastGulliLine].Key.ID.ID);
					}
					ProgressView.CancelIfNeeded(ViewProgressTaskIDs.GeneratingLockchartReport);

					// The square for each pair is drawn as in createGulliKeyHeader: blank, single,
					// or split into A and B halves.
					if (access == null)
					{
						PdfTemplate template = _writer.DirectContent.CreateTemplate(CHUNK_ACCESS_HEIGHT, CHUNK_ACCESS_HEIGHT);
						Color c1 = WHITE;

						if (k.Status == KeyStatus.Broken || k.Status == KeyStatus.Lost)
						{
							c1 = new Color(keyBrush.Color.R, keyBrush.Color.G, keyBrush.Color.B);
						}

						if (cyl.Status == CylinderStatus.Broken || cyl.Status == CylinderStatus.Lost)
						{
							c1 = new Color(keyBrush.Color.R, keyBrush.Color.G, keyBrush.Color.B);
						}

						template.SetColorStroke(c1);
						template.SetColorFill(c1);
						template.MoveTo(0, 0);
						template.LineTo(CHUNK_ACCESS_HEIGHT, 0);
						template.LineTo(CHUNK_ACCESS_HEIGHT, CHUNK_ACCESS_HEIGHT);
						template.LineTo(0, CHUNK_ACCESS_HEIGHT);
						template.ClosePathFillStroke();

						template.Width = CHUNK_ACCESS_HEIGHT;
						template.Height = CHUNK_ACCESS_HEIGHT;

						Chunk cTemplate3 = new Chunk(iTextSharp.text.Image.GetInstance(template), 0f, 6f);
						PdfPCell cell3 = new PdfPCell(new Phrase());
						cell3.AddElement(cTemplate3);

						ProgressView.CancelIfNeeded(ViewProgressTaskIDs.GeneratingLockchartReport);

						cell3.MinimumHeight = CHUNK_CYLINDER_SINGLE_HEIGHT;
						cell3.PaddingBottom = -4f;
						cell3.Border = 0;
						if (k.Status == KeyStatus.Broken || k.Status == KeyStatus.Lost)
						{
							cell3.BackgroundColor = new Color(keyBrush.Color.R, keyBrush.Color.G, keyBrush.Color.B);
						}
						if (cyl.Status == CylinderStatus.Broken || cyl.Status == CylinderStatus.Lost)
						{
							cell3.BackgroundColor = new Color(keyBrush.Color.R, keyBrush.Color.G, keyBrush.Color.B);
						}
						lCylinders.AddCell(cell3);

						ProgressView.CancelIfNeeded(ViewProgressTaskIDs.GeneratingLockchartReport);
					}
					else
					{
						AccessTypes cylinderAccess = access.GetAccess(_reportInformation.LockchartCylinders[i + _lastGulliCylinder].Cylinder.AccessesIndex);

						ProgressView.CancelIfNeeded(ViewProgressTaskIDs.GeneratingLockchartReport);

						// Einzelne Schliessungen
						if (cylinderAccess.IsSingle())
						{
							Color c = WHITE;
							Color pencil = BLACK;

							if (cylinderAccess.A == AccessType.OFF_ON)
							{
								c = YELLOW;
							}
							if (cylinderAccess.A == AccessType.ON_OFF)
							{
								c = PINK;
							}
							if (cylinderAccess.A == AccessType.ON_ON || cylinderAccess.A == AccessType.ON)
							{
								c = BLACK;
							}
							if (cylinderAccess.A == AccessType.OFF_OFF || cylinderAccess.A == AccessType.OFF)
							{
								c = WHITE;
							}
							if (cylinderAccess.A == AccessType.Disabled)
							{
								c = LIGHT_GRAY;
							}
							if (cylinderAccess.A == AccessType.DUMMY)
							{
								c = WHITE;
								pencil = WHITE;
								if (k.Status == KeyStatus.Broken || k.Status == KeyStatus.Lost)
								{
									c = new Color(keyBrush.Color.R, keyBrush.Color.G, keyBrush.Color.B);
									pencil = new Color(keyBrush.Color.R, keyBrush.Color.G, keyBrush.Color.B);
								}
								if (cyl.Status == CylinderStatus.Broken || cyl.Status == CylinderStatus.Lost)
								{
									c = new Color(keyBrush.Color.R, keyBrush.Color.G, keyBrush.Color.B);
									pencil = new Color(keyBrush.Color.R, keyBrush.Color.G, keyBrush.Color.B);
								}
							}
							PdfTemplate template = _writer.DirectContent.CreateTemplate(CHUNK_ACCESS_HEIGHT, CHUNK_ACCESS_HEIGHT);
							template.SetColorStroke(pencil);
							template.SetColorFill(c);
							template.MoveTo(0, 0);
							template.LineTo(CHUNK_ACCESS_HEIGHT, 0);
							template.LineTo(CHUNK_ACCESS_HEIGHT, CHUNK_ACCESS_HEIGHT);
							template.LineTo(0, CHUNK_ACCESS_HEIGHT);
							template.ClosePathFillStroke();

							template.Width = CHUNK_ACCESS_HEIGHT;
							template.Height = CHUNK_ACCESS_HEIGHT;

							Chunk cTemplateA = new Chunk(iTextSharp.text.Image.GetInstance(template), 0f, 6f);
							PdfPCell cellA = new PdfPCell(new Phrase());
							cellA.AddElement(cTemplateA);

							ProgressView.CancelIfNeeded(ViewProgressTaskIDs.GeneratingLockchartReport);

							cellA.MinimumHeight = CHUNK_CYLINDER_SINGLE_HEIGHT;
							cellA.PaddingBottom = -4f;
							cellA.Border = 0;
							if (k.Status == KeyStatus.Broken || k.Status == KeyStatus.Lost)
							{
								cellA.BackgroundColor = new Color(keyBrush.Color.R, keyBrush.Color.G, keyBrush.Color.B);
							}
							if (cyl.Status == CylinderStatus.Broken || cyl.Status == CylinderStatus.Lost)
							{
								cellA.BackgroundColor = new Color(keyBrush.Color.R, keyBrush.Color.G, keyBrush.Color.B);
							}
							lCylinders.AddCell(cellA);

							ProgressView.CancelIfNeeded(ViewProgressTaskIDs.GeneratingLockchartReport);
						}
						else
						{
							// Doppelte Schliessung
							Color c = YELLOW;

							if (cylinderAccess.A == AccessType.OFF_ON)
							{
								c = YELLOW;
							}
							if (cylinderAccess.A == AccessType.ON_OFF)
							{
								c = PINK;
							}
							if (cylinderAccess.A == AccessType.ON_ON || cylinderAccess.A == AccessType.ON)
							{
								c = BLACK;
							}
							if (cylinderAccess.A == AccessType.OFF_OFF || cylinderAccess.A == AccessType.OFF)
							{
								c = WHITE;
							}
							if (cylinderAccess.A == AccessType.Disabled)
							{
								c = LIGHT_GRAY;
							}
							PdfTemplate template = _writer.DirectContent.CreateTemplate(CHUNK_ACCESS_HEIGHT, CHUNK_ACCESS_HEIGHT);
							template.SetColorStroke(BLACK);
							template.SetColorFill(c);
							template.MoveTo(0, 0);
							template.LineTo(CHUNK_CYLINDER_SINGLE_HEIGHT, 0);
							template.LineTo(CHUNK_CYLINDER_SINGLE_HEIGHT, CHUNK_ACCESS_HEIGHT);
							template.LineTo(0, CHUNK_ACCESS_HEIGHT);
							template.Fill();

							ProgressView.CancelIfNeeded(ViewProgressTaskIDs.GeneratingLockchartReport);

							Color cPencil = BLACK;
							if (cylinderAccess.B == AccessType.OFF_ON)
							{
								c = YELLOW;
							}
							if (cylinderAccess.B == AccessType.ON_ON || cylinderAccess.B == AccessType.ON)
							{
								if (c == BLACK)
								{
									cPencil = WHITE;
								}
								c = BLACK;
							}
							if (cylinderAccess.B == AccessType.OFF_OFF || cylinderAccess.B == AccessType.OFF)
							{
								c = WHITE;
							}
							if (cylinderAccess.B == AccessType.Disabled)
							{
								c = LIGHT_GRAY;
							}
							template.SetColorStroke(BLACK);
							template.SetColorFill(c);
							template.MoveTo(CHUNK_CYLINDER_SINGLE_HEIGHT, 0);
							template.LineTo(CHUNK_ACCESS_HEIGHT, 0);
							template.LineTo(CHUNK_ACCESS_HEIGHT, CHUNK_ACCESS_HEIGHT);
							template.LineTo(CHUNK_CYLINDER_SINGLE_HEIGHT, CHUNK_ACCESS_HEIGHT);
							template.Fill();

							ProgressView.CancelIfNeeded(ViewProgressTaskIDs.GeneratingLockchartReport);

							template.MoveTo(0, 0);
							template.LineTo(CHUNK_ACCESS_HEIGHT, 0);
							template.LineTo(CHUNK_ACCESS_HEIGHT, CHUNK_ACCESS_HEIGHT);
							template.LineTo(0, CHUNK_ACCESS_HEIGHT);
							template.ClosePathStroke();

							if (cPencil == WHITE)
							{
								template.SetColorStroke(cPencil);
								template.SetLineWidth(0.5f);
								template.MoveTo(CHUNK_CYLINDER_SINGLE_HEIGHT, 0);
								template.LineTo(CHUNK_CYLINDER_SINGLE_HEIGHT, CHUNK_ACCESS_HEIGHT);
								template.ClosePathStroke();
							}
							else
							{
								template.SetLineWidth(0.5f);
								template.MoveTo(CHUNK_CYLINDER_SINGLE_HEIGHT, 0);
								template.LineTo(CHUNK_CYLINDER_SINGLE_HEIGHT, CHUNK_ACCESS_HEIGHT);
								template.ClosePathStroke();
							}

							template.Width = CHUNK_ACCESS_HEIGHT;
							template.Height = CHUNK_ACCESS_HEIGHT;

							Chunk cTemplateD = new Chunk(iTextSharp.text.Image.GetInstance(template), 0f, 6f);
							PdfPCell cellD = new PdfPCell(new Phrase());
							cellD.AddElement(cTemplateD);

							ProgressView.CancelIfNeeded(ViewProgressTaskIDs.GeneratingLockchartReport);

							cellD.MinimumHeight = CHUNK_CYLINDER_SINGLE_HEIGHT;
							cellD.PaddingBottom = -4f;
							cellD.Border = 0;
							if (k.Status == KeyStatus.Broken || k.Status == KeyStatus.Lost)
							{
								cellD.BackgroundColor = new Color(keyBrush.Color.R, keyBrush.Color.G, keyBrush.Color.B);
							}
							if (cyl.Status == CylinderStatus.Broken || cyl.Status == CylinderStatus.Lost)
							{
								cellD.BackgroundColor = new Color(keyBrush.Color.R, keyBrush.Color.G, keyBrush.Color.B);
							}
							lCylinders.AddCell(cellD);

							ProgressView.CancelIfNeeded(ViewProgressTaskIDs.GeneratingLockchartReport);
						}
					}
				}
			}

			// Grid placement mirrors the normal layout with key and cylinder field counts swapped.
			height = (keyRows < 4 ? 235f : 235f + (float)(60.5 * (keyRows - 3)));
			offset = (cylinderRows < 4 ? CHUNK_HEADER_WIDTH + 20f : 20 + 100 * cylinderRows);
			gulliY = lCylinders.WriteSelectedRows(0, -1, _document.LeftMargin + offset, _document.Top - height, _writer.DirectContent);

			// Cursors advance before the footer is drawn; the driver loops compare them with the
			// list sizes to decide whether another page is needed.
			_lastGulliLine = firstKey;
			_lastGulliCylinder = firstCylinder;

			createGulliKeyFooter(aktHor, aktVer);
		}

		/// <summary>
		/// Writes the fixed part of each page: title paragraphs, separators, system and project
		/// lines into the document flow, then two small absolutely placed tables with company, date
		/// and range, and the logo if one was loaded. Both page builders call it first, after
		/// NewPage, so it lands on the new page.
		/// </summary>
		private void addHeader()
		{
			ProgressView.CancelIfNeeded(ViewProgressTaskIDs.GeneratingLockchartReport);

			Font fontHeader = new Font(Font.HELVETICA, 12, Font.BOLD);

			Paragraph paragraph = new Paragraph(BRISANIA.Int.Communication.Analysis.Gulliexport_SaveExcel_CompanyInfo, fontHeader);
			bool addPara1 = _document.Add(paragraph);

			paragraph = new Paragraph(LanguageManager[BRISANIA.Int.Communication.BRISANIAEditor.CompanyInfo_Clients], fontHeader);
			paragraph.IndentationLeft = CHUNK_KEY_MARGIN_LEFT;
			bool addPara2 = _document.Add(paragraph);

			// Separator: a 0.5-point black line over 32 percent of the width, left aligned, with a
			// 10-point offset; it is reused for both separator paragraphs.
			LineSeparator seperator = new LineSeparator(0.5f, 32, Color.Black, Element.ALIGN_LEFT, 10);
			paragraph = new Paragraph(new Chunk(seperator));
			paragraph.IndentationLeft = CHUNK_KEY_MARGIN_LEFT;
			bool addPara3 = _document.Add(paragraph);

			Font fontNormal = new Font(Font.HELVETICA, 9, Font.NORMAL);
			Font fontBold = new Font(Font.HELVETICA, 9, Font.BOLD);

			paragraph = new Paragraph(LanguageManager[BRISANIA.Int.StandardList.SystemList.IDUser] + " : " + _reportInformation.HeaderInformation.SystemNumber, fontNormal);
			paragraph.IndentationLeft = CHUNK_KEY_MARGIN_LEFT;
			bool addPara4 = _document.Add(paragraph);

			paragraph = new Paragraph(LanguageManager[BRISANIA.Int.Communication.Analysis.Gulliexport_SaveExcel_Index] + " 2 " + _reportInformation.HeaderInformation.ProjectName, fontNormal);
			paragraph.IndentationLeft = CHUNK_KEY_MARGIN_LEFT;
			bool addPara5 = _document.Add(paragraph);

			paragraph = new Paragraph(new Chunk(seperator));
			paragraph.SpacingBefore = 10f;
			paragraph.IndentationLeft = CHUNK_KEY_MARGIN_LEFT;
			bool addPara6 = _document.Add(paragraph);

			// Two-column table, 225 points wide with equal 20:20 widths (112.5 each): labels in
			// the first row, company name and address in the second, placed 80 points right and
			// 110 points down from the top.
			string[] gulliCCHeaders = new string[] { LanguageManager[BRISANIA.Int.Communication.Analysis.Gulliexport_SaveExcel_CompanyName], LanguageManager[BRISANIA.Int.Communication.Analysis.LocalAccess_MasterDataExport_Date] };
			PdfPTable gulliCC = new PdfPTable(gulliCCHeaders.Length);
			gulliCC.WidthPercentage = 50;
			gulliCC.HorizontalAlignment = Element.ALIGN_LEFT;
			gulliCC.TotalWidth = 225;
			gulliCC.LockedWidth = true;

			gulliCC.DefaultCell.Border = 0;

			// Spaltenbreiten
			float[] gulliCCWidths = new float[gulliCCHeaders.Length];
			gulliCCWidths[0] = 20;
			gulliCCWidths[1] = 20;
			gulliCC.SetWidths(gulliCCWidths);

			ProgressView.CancelIfNeeded(ViewProgressTaskIDs.GeneratingLockchartReport);

			// Spaltenueberschriften
			for (int i = 0; i < gulliCCHeaders.Length; i++)
			{
				ProgressView.CancelIfNeeded(ViewProgressTaskIDs.GeneratingLockchartReport);

				PdfPCell cell = new PdfPCell(new Phrase(gulliCCHeaders[i], fontBold));
				cell.Border = 0;
				cell.MinimumHeight = 15;
				gulliCC.AddCell(cell);
			}

			gulliCC.HeaderRows = 1;

			PdfPCell gullicell4 = new PdfPCell(new Phrase(_reportInformation.HeaderInformation.CompanyName, fontNormal));
			gullicell4.Border = 0;
			gullicell4.MinimumHeight = 15;
			gulliCC.AddCell(gullicell4);

			gullicell4 = new PdfPCell(new Phrase(_reportInformation.HeaderInformation.CompanyAddress, fontNormal));
			gullicell4.Border = 0;
			gullicell4.MinimumHeight = 15;
			gulliCC.AddCell(gullicell4);

			float gulliY = gulliCC.WriteSelectedRows(0, -1, _document.Left + 80, _document.Top - 110, _writer.DirectContent);


			// Second table, 40 points lower than the first: the formatted report date and the
			// printed range.
			string[] gulliCC2Headers = new string[] { LanguageManager[BRISANIA.Int.Communication.Analysis.LocalSlid_Shipping_Date], LanguageManager[BRISANIA.Int.Communication.Analysis.LocalSlid_Index] };
			PdfPTable gulliCC2 = new PdfPTable(gulliCC2Headers.Length);
			gulliCC2.WidthPercentage = 50;
			gulliCC2.HorizontalAlignment = Element.ALIGN_LEFT;
			gulliCC2.TotalWidth = 225;
			gulliCC2.LockedWidth = true;

			gulliCC2.DefaultCell.Border = 0;

			// Spaltenbreiten
			float[] gulliCC2Widths = new float[gulliCC2Headers.Length];
			gulliCC2Widths[0] = 20;
			gulliCC2Widths[1] = 20;
			gulliCC2.SetWidths(gulliCC2Widths);

			ProgressView.CancelIfNeeded(ViewProgressTaskIDs.GeneratingLockchartReport);

			// Spaltenueberschriften
			for (int i = 0; i < gulliCC2Headers.Length; i++)
			{
				ProgressView.CancelIfNeeded(ViewProgressTaskIDs.GeneratingLockchartReport);

				PdfPCell cell = new PdfPCell(new Phrase(gulliCC2Headers[i], fontBold));
				cell.Border = 0;
				cell.MinimumHeight = 15;
				gulliCC2.AddCell(cell);
			}

			gulliCC2.HeaderRows = 1;

			// The date is formatted by DateTimeToStringConverter with no target type, parameter or
			// culture.
			gullicell4 = new PdfPCell(new Phrase((string)(new ElvoTor.ValueConverters.DateAndTime.DateTimeToStringConverter().Convert(_reportDateTime, null, null, null)), fontNormal));
			gullicell4.Border = 0;
			gullicell4.MinimumHeight = 15;
			gulliCC2.AddCell(gullicell4);

			// The flipped layout prints the horizontal range under the horizontal label; the
			// normal layout swaps them and prints the vertical range there instead.
			if (ServiceLocator.Current.GetService<IUserConfigurationService>().UserConfiguration.Lockchart.Flipped)
			{
				gullicell4 = new PdfPCell(new Phrase(BRISANIA.Int.Communication.Analysis.Gulliexport_SaveExcel_Horizontal + _reportInformation.FirstHorizontal.ToString() + " - " + _reportInformation.LastHorizontal.ToString() + " / " + BRISANIA.Int.Communication.Analysis.Gulliexport_SaveExcel_Vertical + _reportInformation.FirstVertical.ToString() + " - " + _reportInformation.LastVertical.ToString(), fontNormal));
			}
			else
			{
				gullicell4 = new PdfPCell(new Phrase(BRISANIA.Int.Communication.Analysis.Gulliexport_SaveExcel_Horizontal + _reportInformation.FirstVertical.ToString() + " - " + _reportInformation.LastVertical.ToString() + " / " + BRISANIA.Int.Communication.Analysis.Gulliexport_SaveExcel_Vertical + _reportInformation.FirstHorizontal.ToString() + " - " + _reportInformation.LastHorizontal.ToString(), fontNormal));
			}

			gullicell4.Border = 0;
			gullicell4.MinimumHeight = 15;
			gulliCC2.AddCell(gullicell4);

			float gulliY2 = gulliCC2.WriteSelectedRows(0, -1, _document.Left + 80, _document.Top - 150, _writer.DirectContent);

			// The logo is added in the flow, 20 points in and 50 points below the previous
			// paragraph.
			if (_companyLogo != null)
			{
				paragraph = new Paragraph();
				bool addParaLogo = paragraph.Add(_companyLogo);
				paragraph.IndentationLeft = 20;
				paragraph.SpacingBefore = 50f;
				bool addParaLogo2 = _document.Add(paragraph);
			}

			ProgressView.CancelIfNeeded(ViewProgressTaskIDs.GeneratingLockchartReport);

		}

		/// <summary>
		/// Writes the page label 50 points from the right edge and 15 from the bottom in 8-point
		/// Helvetica, directly on the content layer; BeginText and EndText must enclose the text
		/// operators.
		/// </summary>
		private void createGulliKeyFooter(int aktHor, int aktVer)
		{
			ProgressView.CancelIfNeeded(ViewProgressTaskIDs.GeneratingLockchartReport);

			int pageN = _writer.CurrentPageNumber;
			// Standard Helvetica with the CP1252 encoding, not embedded in the PDF.
			BaseFont bf = BaseFont.CreateFont(BaseFont.HELVETICA, BaseFont.CP1252, false);

			Rectangle pageSize = _document.PageSize;

			_writer.DirectContent.BeginText();
			_writer.DirectContent.SetFontAndSize(bf, 8);
			_writer.DirectContent.SetTextMatrix(pageSize.GetRight(50), pageSize.GetBottom(15));
			_writer.DirectContent.ShowText(generatePageText(aktHor, aktVer));
			_writer.DirectContent.EndText();

			ProgressView.CancelIfNeeded(ViewProgressTaskIDs.GeneratingLockchartReport);
		}

		/// <summary>
		/// The label is the localized page word, a space, the letters for aktHor and the number
		/// aktVer. Example: aktHor 2 and aktVer 3 give B3 after the page word.
		/// </summary>
		private string generatePageText(int aktHor, int aktVer)
		{
			string horizontalText = character(aktHor);

			return LanguageManager[BRISANIA.Int.Communication.Analysis.LocalSlid_Page] + " " + horizontalText + aktVer.ToString();
		}

		/// <summary>
		/// Spreadsheet-style letters in bijective base 26: 1 is A, 26 is Z, 27 is AA and 28 is AB;
		/// 0 or less returns an empty string.
		/// </summary>
		private string character(int number)
		{
			int dividend = number;
			string columnName = string.Empty;
			int modulo = 0;

			while (dividend > 0)
			{
				// Subtracting 1 before the remainder makes 26 map to Z rather than carry. Trace
				// for 28: modulo 1 gives B, dividend (28 - 1) / 26 = 1, then modulo 0 gives A,
				// result AB.
				modulo = (dividend - 1) % 26;
				columnName = Convert.ToChar(65 + modulo).ToString() + columnName;
				dividend = (dividend - modulo) / 26;
			}

			return columnName;
		}

		/// <summary>
		/// Parameterless wrapper passed to ShowProgressView; the work reads its input from
		/// _reportInformation.
		/// </summary>
		private void generateLockchartReportCallback()
		{
			doGenerateLockchartReport();
		}

	}
}
