/*
 * Writes a backup to a file path, given a ProtectedString password, and reports an MBExportResult.
 */
using ElvoTor.FileFormats.Backup.Types;
using ElvoTor.Utils.Security;

namespace ElvoTor.FileFormats.Backup.Interfaces
{
    public interface IFMBExporter
    {
        MBExportResult Export(string filePath, ProtectedString password);
    }
}
