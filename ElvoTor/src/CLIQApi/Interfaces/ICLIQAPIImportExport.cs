using ElvoTor.CLIQApi.Parts.DataModel.ImportExport;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Types.MigrateImportRestore;
using ElvoTor.Utils.Security;

namespace ElvoTor.CLIQApi.Interfaces
{
    /// <summary>
    /// Import is two steps. ParseImportSystem decodes the encrypted data, and SaveImportSystem then
    /// stores that parsed result under idSystem together with the CKey identity and the Ksys.
    /// </summary>
    public interface ICLIQAPIImportExport
    {
        /// <summary>
        /// Parse import data
        /// </summary>
        /// <param name="secureData">Encrypted data to parse</param>
        /// <returns>CLIQAPIImportInformation</returns>
        CLIQAPIImportInformation ParseImportSystem(byte[] secureData);

        /// <summary>
        /// Save migrated or imported system in local database
        /// </summary>
        /// <param name="idSystem">ID of the system to save in the database</param>
        void SaveImportSystem(int idSystem, CLIQAPIImportInformation importInfo,
            CLIQAPIFCode cKeyFCode, int cKeyGroup, int cKeyUID, ProtectedBytes ksys,
            ImportFileType importFileType, MigrateImportRestoreOperation migrateImportRestoreOperation);
    }
}
