/*
 * Registers a post-reader for the extended schedules section whose PostRead takes each record
 * already read and appends it to the import context's ExtendedSchedules collection.
 */
using ElvoTor.FileFormats.SGUFIEngine;
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.ExtendedSchedules
{
    [SGUFISectionPostReaderClass(SGUFISectionType.ExtendedSchedules)]
    public class SGUFIExtSchedulePostReader : ISGUFISectionPostReader
    {
        public SGUFIExtSchedulePostReader()
        {
        }

        public void PostRead(SGUFIImportContext importContext, dynamic extScheduleData, int index)
        {
            // The record is typed as dynamic, so the Add overload is resolved at run time from the
            // record's actual type.
            importContext.Data.ExtendedSchedules.Add(extScheduleData);
        }
    }
}
