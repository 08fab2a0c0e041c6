/*
 * Exports one system, chosen by ID, to a backup file path and returns an MBExportResult.
 */
using ElvoTor.FileFormats.Backup.Types;

namespace ElvoTor.FileFormats.Backup.Interfaces
{
    public interface ISMBExporter
    {
        MBExportResult Export(string filePath, int idSystem);
    }
}
