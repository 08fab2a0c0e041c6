/*
 * Adds each Schedules section record to importContext.Data.Schedules, with the Add overload chosen
 * at run time from the record's actual type through a dynamic cast.
 */
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.Types;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Schedules
{
#region PostReader
    [SGUFISectionPostReaderClass(SGUFISectionType.Schedules)]
    public class SGUFISchedulePostReader : ISGUFISectionPostReader
    {
        public SGUFISchedulePostReader()
        {

        }
        public void PostRead(SGUFIImportContext importContext, object scheduleData, int index)
        {
            importContext.Data.Schedules.Add((dynamic)scheduleData);
        }
    }
#endregion
}
