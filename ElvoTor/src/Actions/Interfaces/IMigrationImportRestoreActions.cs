/*
 * Declares the migration/import/restore chooser, which returns the chosen operation, a next-steps
 * view, and an import issues report whose extension flag defaults to false.
 */
using ElvoTor.FileFormats.DataModel;
using ElvoTor.Types.MigrateImportRestore;

namespace ElvoTor.Actions.Interfaces
{
    public interface IMigrationImportRestoreActions
    {
        public MigrateImportRestoreOperation ShowMigrationImportRestoreView();

        public void ShowNextStepsRecommendationsAfterImportView();

        void ShowImportingReportView(FileFormatsImportIssues issues, string systemNumber, string fileName, bool isExtension=false);
    }
}
