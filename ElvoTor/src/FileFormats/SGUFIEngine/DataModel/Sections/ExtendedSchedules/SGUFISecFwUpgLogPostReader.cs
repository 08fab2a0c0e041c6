/*
 * Appends each decoded secure firmware upgrade log record to the import context's log list; the
 * dynamic cast makes the Add overload get chosen at run time from the record's actual type.
 */
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.SecureFwUpgradeLogs;
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.ExtendedSchedules
{
    [SGUFISectionPostReaderClass(SGUFISectionType.SecureFirmwareUpgradeLogs)]
    public class SGUFISecFwUpgLogPostReader : ISGUFISectionPostReader
    {
        public void PostRead(SGUFIImportContext importContext, object secFwUpgLogData, int index)
        {

            importContext.Data.SecureFwUpgradeLogs.Add((dynamic)secFwUpgLogData);

        }
    }
}
