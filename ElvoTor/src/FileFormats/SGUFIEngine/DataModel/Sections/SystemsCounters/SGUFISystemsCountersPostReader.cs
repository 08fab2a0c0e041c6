/*
 * Places a parsed counters section into the import context's data.
 */
using ElvoTor.FileFormats.SGUFIEngine.DataModel;
using ElvoTor.FileFormats.SGUFIEngine.Utils;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.SystemsCounters
{
    [SGUFISectionPostReaderClass(FileFormats.SGUFIEngine.Types.SGUFISectionType.SystemCounters)]
    public class SGUFISystemsCountersPostReader : Interfaces.ISGUFISectionPostReader
    {
        public SGUFISystemsCountersPostReader()
        {
        }

        /// <summary>
        /// Index is ignored and each call overwrites SystemCounters, so the last section read wins;
        /// the dynamic value is converted only at run time.
        /// </summary>
        public void PostRead(SGUFIImportContext importContext, dynamic systemCountersData, int index)
        {
            SGUFIImportedData data = importContext.Data;
            data.SystemCounters = systemCountersData;
        }
    }
}
