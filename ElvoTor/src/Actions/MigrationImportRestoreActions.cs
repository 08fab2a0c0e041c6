/*
 * Runs the migrate/import/restore user flow. It shows the selection dialog and reads its outcome
 * from the shared parameter store, opens a recommendations document in the current language, and
 * records import issues before generating an issues report. Each method passes data to views and
 * reports through ParameterManager, so a parameter is added before the view or report call that
 * follows it.
 */
using ElvoTor.FileFormats.DataModel;
using ElvoTor.Managers.Locations.Interfaces;
using ElvoTor.Managers.Reports.Interfaces;
using ElvoTor.Managers.Views.Interfaces;
using ElvoTor.Parameters.MigrateImportRestore;
using ElvoTor.Parameters.Report;
using ElvoTor.Types.MigrateImportRestore;
using ElvoTor.Utils.DependencyInjection;
using System.IO;
using System.Security.Principal;
using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Utils;
using ElvoTor.Views.MigrateImportRestore;

namespace ElvoTor.Actions
{

    public class MigrationImportRestoreActions : ActionsBase, IMigrationImportRestoreActions
    {

        /// <summary>
        /// Combined with the language ID and the extension below to form the recommendations
        /// filename: prefix, then language ID, then extension.
        /// </summary>
        private readonly string _recommendationsFilename = Resources.Files.ElvoTor_Recommendations_;
        private readonly string _recommendationsExtension = Resources.Files._html;

        public MigrationImportRestoreActions() { }

        public MigrateImportRestoreOperation ShowMigrationImportRestoreView()
        {
            LogManager.LogTechnical(Resources.Tech.MIGRATION___Show_migration_view);
            var view = ServiceLocator.Current.GetService<IViewManager>().ShowViewDialog<ViewMigrateImportRestore>(Resources.Tech.MIGRATION___r_Show_migration_view);
            // A missing result parameter counts as cancel; the view's return value is never
            // checked.
            if (!ParameterManager.ExistsParameter<MigrateImportRestoreSelectionResultParameter>())
            {
                LogManager.LogTechnical(Resources.Tech.MIGRATION___r_Show_migration_view__USER_CLICKED_CANCEL);
                return MigrateImportRestoreOperation.Cancel;
            }
            var resultParameter = ParameterManager.GetParameter<MigrateImportRestoreSelectionResultParameter>();
            // The operation read here is the one returned, so the log always matches the caller's
            // result.
            LogManager.LogTechnical(Resources.Tech.MIGRATION___r_Show_migration_view__RESULT_ + resultParameter.Operation.ToString());
            return resultParameter.Operation;
        }

        public void ShowNextStepsRecommendationsAfterImportView()
        {
            LogManager.LogTechnical(Resources.Tech.MIGRATION___r_Open_final_recommendations);
            // The same name is used both in the file path and as the viewer's display name.
            string filename = _recommendationsFilename + LanguageManager.IDLanguage + _recommendationsExtension;
            // Only save-as-PDF and print are enabled; paging, zoom and orientation controls are
            // off, and the page is portrait.
            ParameterManager.AddParameter(new SetupDocumentParameter(Path.Combine(ServiceLocator.Current.GetService<ILocationManager>().GetRecommendationsLocation(), filename), filename, showSavePDF: true, showExportExcel: false, showPrint: true, showPageUp: false, showPageDown: false, showCurrentPage: false, showTotalPage: false, showZoomIn: false, showZoomOut: false, showSelectZoom: false, showFitPage: false, showFitWindows: false, isLandscape: false, showLandscapeText: false, showChangeOrientation: false));
            var dialog = ViewManager.ShowViewDialog<Views.Document.ViewDocumentViewer>(Resources.Tech.V__View_final_recommendations__);
        }


        /// <summary>
        /// The issues list, imported count, system number, file name and isExtension flag go
        /// unchanged to the report generator.
        /// </summary>
        public void ShowImportingReportView(FileFormatsImportIssues issues, string systemNumber, string fileName, bool isExtension = false)
        {
            LogManager.LogTechnical(Resources.Tech.MIGRATION___Show_import_issues);

            // Add data to report
            ParameterManager.AddParameter(new ShowImportReportIssuesParameter(issues));
            // A zero token reverts the thread to the process identity for report generation;
            // disposing the context restores the previous impersonation.
            using (WindowsImpersonationContext impersonationContext = WindowsIdentity.Impersonate(System.IntPtr.Zero))
            {
                // Generate report
                ServiceLocator.Current.GetService<IReportManager>().GenerateReportIssuesListReport(issues.Issues, issues.ImportedCount, systemNumber, fileName, isExtension);
            }
        }
    }
}
