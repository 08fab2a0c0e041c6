/*
 * Registers a post-read step for the Maps section type that appends each read map record to
 * importContext.Data.Maps.
 */
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Maps
{
    [SGUFISectionPostReaderClass(ElvoTor.FileFormats.SGUFIEngine.Types.SGUFISectionType.Maps)]
    public class SGUFIMapPostReader : ISGUFISectionPostReader
    {
        public SGUFIMapPostReader() { }

        /// <summary>
        /// The record arrives as dynamic, so the Add call binds at runtime to the record's actual
        /// type, and repeated calls append in call order.
        /// </summary>
        public void PostRead(SGUFIImportContext importContext, dynamic mapData, int index)
        {
            importContext.Data.Maps.Add(mapData);
        }
    }
}
