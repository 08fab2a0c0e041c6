/*
 * Collects each decoded hand-out historic header into Data.HandOutsHistoricHeaders through
 * AddSafe.
 */
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.Extensions;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.HandOutsHistoricHeader
{
    [SGUFISectionPostReaderClass(SGUFISectionType.HandOutsHistoricHeader)]
    public class SGUFIHandOutsHisotricHeaderPostReader : ISGUFISectionPostReader
    {

        public SGUFIHandOutsHisotricHeaderPostReader() { } 

        public void PostRead(SGUFIImportContext importContext, dynamic handOutHistoricHeaderData, int index)
        {
            // The cast targets the 1.1 class, so an object built only as
            // SGUFISectionHandOutsHistoricHeader_1_0 fails this run-time cast. Only 1.1 objects or
            // their subclasses are stored.
            importContext.Data.HandOutsHistoricHeaders.AddSafe((SGUFISectionHandOutsHistoricHeader_1_1)handOutHistoricHeaderData);
        }

    }

}
