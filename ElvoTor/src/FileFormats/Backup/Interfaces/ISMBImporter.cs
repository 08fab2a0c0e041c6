/*
 * Imports a system backup, optionally requiring that the system already exists, and can read a
 * file's system number or check its type.
 */
using ElvoTor.FileFormats.Backup.Types;

namespace ElvoTor.FileFormats.Backup.Interfaces
{
    public interface ISMBImporter
    {
        MBImportResult Import(string filePath, bool systemMustExist);

        string ParseSystemNumberFromFile(string filePath);
        bool IsSystemBackupFile(string filePath);
    }
}
