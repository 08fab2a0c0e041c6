/*
 * XML import contract parallel to the ELS one: ParseFile reads a file under an import mode into an
 * XMLImportContext, then SaveSystem or UpdateSystem writes it; support mode, the inserted CKey and
 * its PD port are settable.
 */
using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.CLIQApi.Types;
using ElvoTor.FileFormats.XML.DataModel;
using ElvoTor.Types.MigrateImportRestore;

namespace ElvoTor.FileFormats.XML.Interfaces
{
    public interface IXMLImporter
    {
        bool SupportMode { get; set; }

        CLIQAPIElementIdentity InsertedCKey { get; set; }
        CLIQAPIPDPort CKeyPDPort { get; set; }

        XMLImportContext ParseFile(string filePath, XMLImportMode importMode);
        bool SaveSystem(XMLImportContext importContext);
        bool UpdateSystem(XMLImportContext importContext);
    }
}
