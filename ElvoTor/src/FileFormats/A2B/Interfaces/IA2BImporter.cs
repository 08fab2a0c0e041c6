/*
 * Contract for importing A2B files: one call lists the systems in a migration file, ParseFile
 * builds an SGUFIImportContext, and SaveSystem stores that context, with support mode off unless
 * requested; MKSToMigrate and InsertedCKey are settable state.
 */
using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.FileFormats.SGUFIEngine.DataModel;
using ElvoTor.UIModel.Migration;
using System.Collections.ObjectModel;

namespace ElvoTor.FileFormats.A2B.Interfaces
{
    public interface IA2BImporter
    {
        string MKSToMigrate { get; set; }

        CLIQAPIElementIdentity InsertedCKey { get; set; }

        SGUFIImportContext ParseFile(string filePath);

        ObservableCollection<MigrationSystemListItem> GetListOfSystemsInMigratonFile(string filePath);

        bool SaveSystem(SGUFIImportContext importContext, bool supportMode = false);
    }
}
