/*
 * Stores each HandOuts record after it is read, by casting it and appending it to
 * importContext.Data.HandOuts.
 */
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.Utils;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.HandOuts
{
    [SGUFISectionPostReaderClass(Types.SGUFISectionType.HandOuts)]
    public class SGUFIHandOutsPostReader : ISGUFISectionPostReader
    {
        #region Constructor

        public SGUFIHandOutsPostReader()
        {
        }

        #endregion

        public void PostRead(SGUFIImportContext importContext, object handOutData, int index)
        {
            // The cast throws InvalidCastException unless the record is an
            // SGUFISectionHandOuts_1_1 or a type derived from it.
            importContext.Data.HandOuts.Add((SGUFISectionHandOuts_1_1)handOutData);
        }
    }
}
