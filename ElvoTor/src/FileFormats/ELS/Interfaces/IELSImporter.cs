/*
 * Contract for importing ELS files: ParseFile reads a file into an SGUFIImportContext under a
 * given import mode, then SaveSystem or UpdateSystem writes that context; support mode, the
 * inserted CKey and its PD port are settable state.
 */
using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.CLIQApi.Types;
using ElvoTor.FileFormats.SGUFIEngine.DataModel;
using ElvoTor.FileFormats.SGUFIEngine.Types;

namespace ElvoTor.FileFormats.ELS.Interfaces
{
    public interface IELSImporter
    {
        bool SupportMode { get; set; }

        CLIQAPIElementIdentity InsertedCKey { get; set; }
        SGUFIImportContext ParseFile(string filePath, SGUFIImportMode importMode);
        string ParseSystemNumberFromFile(string filePath);
        bool SaveSystem(SGUFIImportContext importContext);
        bool UpdateSystem(SGUFIImportContext importContext);
        CLIQAPIPDPort CKeyPDPort { get; set; }
    }
}
