using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Context;
using ElvoTor.FileFormats.A2B;
using ElvoTor.FileFormats.A2B.Interfaces;
using ElvoTor.FileFormats.ELS;
using ElvoTor.FileFormats.ELS.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.DataModel;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.XML;
using ElvoTor.Managers.MessageDialogs.Types;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.MigrateImportRestore;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Views.Migration;
using ElvoTor.Views.Systems;
using System.Transactions;

namespace ElvoTor.Actions
{
    /// <summary>
    /// Deletes, imports, exports, migrates and switches systems.
    /// </summary>
    public class SystemsActions : ActionsBase, ISystemsActions
    {
        public void DeleteSystemFromDatabase(int idSystem)
        {
            using (TransactionScope scope = DatabaseManager.GenerateTransactionScope())
            {
                CLIQAPI.Systems.DeleteSystem(idSystem);
                ServiceLocator.Current.GetService<ISystemsService>().DeleteSystem(idSystem);
                scope.Complete();
            }
        }

        public void DeleteSystem(int idSystem)
        {
            if (MessageDialogManager.ShowQuestion_No_Yes(LanguageManager["ACTIONS_SYSTEMS_DELETE_QUESTION"]) != MessageDialogButtonType.Yes)
            {
                return;
            }

            DeleteSystemFromDatabase(idSystem);
        }

        public void ShowCard()
        {
            ViewManager.ShowViewDialog<ViewSystemCard>(nameof(ViewSystemCard));
        }

        public void ShowSystemList()
        {
            ViewManager.ShowViewDialog<ViewSystemList>(nameof(ViewSystemList));
        }

        /// <summary>
        /// Imports an ELS file with the inserted system C-Key; a file whose import mode differs
        /// from importModeAllowed is refused.
        /// </summary>
        public MigrateImportRestoreResult ImportSystem(SGUFIImportMode importModeAllowed)
        {
            string importFile = FileDialogManager.ShowELSOpenDialog();
            if (importFile == null)
            {
                return new MigrateImportRestoreResult(MigrateImportRestoreOperation.Import, false);
            }

            CLIQAPIElementIdentity insertedCKeyIdentity = ServiceLocator.Current.GetService<ICLIQAPIActions>().GetElementIdentity(CLIQAPIPDPort.SystemKey);
            if (insertedCKeyIdentity == null)
            {
                return new MigrateImportRestoreResult(MigrateImportRestoreOperation.Import, false);
            }

            IELSImporter importer = new ELSImporter();
            importer.InsertedCKey = insertedCKeyIdentity;
            importer.CKeyPDPort = CLIQAPIPDPort.SystemKey;

            SGUFIImportContext context = importer.ParseFile(importFile, importModeAllowed);
            if (context == null)
            {
                return new MigrateImportRestoreResult(MigrateImportRestoreOperation.Import, false);
            }

            if (context.ImportMode != importModeAllowed)
            {
                MessageDialogManager.ShowInformation(LanguageManager[LanguageConstants.CKEY_ALREADY_USED_AS_REPLACEMENT_TEXT]);
                return new MigrateImportRestoreResult(MigrateImportRestoreOperation.Import, false);
            }

            bool isExtension = importModeAllowed == SGUFIImportMode.Extension;
            bool saved = isExtension ? importer.UpdateSystem(context) : importer.SaveSystem(context);
            if (!saved)
            {
                MessageDialogManager.ShowInformation(LanguageManager[LanguageConstants.SYSTEM_NOT_IMPORTED_TEXT]);
                return new MigrateImportRestoreResult(MigrateImportRestoreOperation.Import, false);
            }

            ServiceLocator.Current.GetService<IMigrationImportRestoreActions>().ShowImportingReportView(context.Issues, context.Data.System.SystemNr, importFile, isExtension);

            return new MigrateImportRestoreResult(MigrateImportRestoreOperation.Import, true, context.Issues.Issues.Count > 0);
        }

        public bool ImportSystemExtension()
        {
            return ImportSystem(SGUFIImportMode.Extension).CompletedOK;
        }

        /// <summary>
        /// Migrates the system chosen from an A2B file with the inserted system C-Key.
        /// </summary>
        public bool MigrateBackupFile(MigrateBackupMode mode)
        {
            string migrationFile = FileDialogManager.ShowA2BOpenDialog();
            if (migrationFile == null)
            {
                return false;
            }

            IA2BImporter importer = new A2BImporter();
            ParameterManager.AddParameter(new ElvoTor.Parameters.Migration.MigrationShowBackupSystemListParameter(importer.GetListOfSystemsInMigratonFile(migrationFile)));
            ViewManager.ShowViewDialog<ViewMigrationSystemList>(nameof(ViewMigrationSystemList));

            if (!ParameterManager.ExistsParameter<ElvoTor.Parameters.Migration.MigrationSelectedSystemParameter>())
            {
                return false;
            }

            importer.MKSToMigrate = ParameterManager.GetParameter<ElvoTor.Parameters.Migration.MigrationSelectedSystemParameter>().SelectedSystem.SystemNumber;
            importer.InsertedCKey = ServiceLocator.Current.GetService<ICLIQAPIActions>().GetElementIdentity(CLIQAPIPDPort.SystemKey);
            if (importer.InsertedCKey == null || importer.InsertedCKey.MKS != importer.MKSToMigrate)
            {
                MessageDialogManager.ShowInformation(LanguageManager[LanguageConstants.SYSTEM_NUMBER_OF_FILE_AND_INSERTED_CKEY_MKS_MISMATCH_TEXT]);
                return false;
            }

            SGUFIImportContext context = importer.ParseFile(migrationFile);
            if (context == null)
            {
                return false;
            }

            context.MigrateBackupMode = mode;
            if (!importer.SaveSystem(context))
            {
                MessageDialogManager.ShowError(LanguageManager[LanguageConstants.PROGRAM_ERROR_TEXT]);
                return false;
            }

            ServiceLocator.Current.GetService<IMigrationImportRestoreActions>().ShowImportingReportView(context.Issues, importer.MKSToMigrate, migrationFile);

            return true;
        }

        public void ChangeSystem(bool askConfirmation = true)
        {
            if (askConfirmation && MessageDialogManager.ShowQuestion_No_Yes(LanguageManager["ACTIONS_SYSTEMS_CHANGE_QUESTION"]) != MessageDialogButtonType.Yes)
            {
                return;
            }

            ProgramContext.Current.AppController.ChangeSystem();
        }

        public bool ExportSystem()
        {
            string filePath = FileDialogManager.ShowSaveXMLDialog(ProgramContext.Current.System.CurrentSystem.SystemNumber + ".xml");
            if (filePath == null)
            {
                return false;
            }

            return new XMLExporter().Export(filePath, ProgramContext.Current.System.CurrentSystem.ID);
        }
    }
}
