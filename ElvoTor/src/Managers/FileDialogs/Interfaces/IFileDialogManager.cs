/*
 * File dialogs for the application, each returning a path string. Open dialogs cover ELS, A2B, ELS
 * or XML, images, CSV, licenses and backups, while save dialogs for PDF, Excel, CSV, backups, XML,
 * config files and USB traces take a default path.
 */
namespace ElvoTor.Managers.FileDialogs.Interfaces
{
    public interface IFileDialogManager
    {
        string ShowELSorXMLOpenDialog();
        string ShowELSOpenDialog();
        string ShowA2BOpenDialog();

        string ShowImageOpenDialog();

        string SavePDFDialog(string defaultFilePath);
        string SaveExcelDialog(string defaultFilePath);
        string SaveCSVDialog(string defaultFilePath);

        string ShowCSVOpenDialog();

        string ShowSaveFMBDialog(string defaultFilePath);
        string ShowSaveSMBDialog(string defaultFilePath);

        /// <summary>
        /// The backup open dialogs take a backup file path, for full backups, system backups or
        /// either kind.
        /// </summary>
        string ShowFMBOpenDialog(string backupFilePath);
        string ShowSMBOpenDialog(string backupFilePath);
        string ShowSMBOrFMBOpenDialog(string backupFilePath);

        string ShowLicenseOpenDialog();

        string ShowSaveXMLDialog(string defaultFilePath);

        string ShowSaveConfigFileDialog(string defaultFilePath);

        string ShowSaveUsbTraceFileDialog(string defaultFilePath);
    }
}
