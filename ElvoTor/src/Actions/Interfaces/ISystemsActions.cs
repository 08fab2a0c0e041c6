/*
 * Declares system deletion, card and list views, import and extension import, backup migration,
 * system change and export.
 */
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.Types.MigrateImportRestore;

namespace ElvoTor.Actions.Interfaces
{
    public interface ISystemsActions
    {
        void DeleteSystemFromDatabase(int idSystem);

        void DeleteSystem(int idSystem);

        void ShowCard();

        void ShowSystemList();

        /// <summary>
        /// Import receives the allowed SGUFI import mode and returns a MigrateImportRestoreResult.
        /// </summary>
        MigrateImportRestoreResult ImportSystem(SGUFIImportMode importModeAllowed);

        bool ImportSystemExtension();

        bool MigrateBackupFile(MigrateBackupMode mode);
        /// <summary>
        /// askConfirmation defaults to true.
        /// </summary>
        void ChangeSystem(bool askConfirmation = true);
        bool ExportSystem();
    }
}
