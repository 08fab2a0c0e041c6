/*
 * Stores each HandOutsHistoricDetails record by casting it to
 * SGUFISectionHandOutsHistoricDetails_1_1 and appending it to
 * importContext.Data.HandOutsHistoricDetails.
 */
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.Utils;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.HandOutsHistoricDetails
{
    [SGUFISectionPostReaderClass(Types.SGUFISectionType.HandOutsHistoricDetails)]
    public class SGUFIHandOutsHisotricDetailsPostReader : ISGUFISectionPostReader
    {
        public void PostRead(SGUFIImportContext importContext, object handOutHistoricDetailsData, int index)
        {
            // A record of any other type makes the cast throw InvalidCastException before anything
            // is added.
            importContext.Data.HandOutsHistoricDetails.Add((SGUFISectionHandOutsHistoricDetails_1_1)handOutHistoricDetailsData);
        }
    }
}
