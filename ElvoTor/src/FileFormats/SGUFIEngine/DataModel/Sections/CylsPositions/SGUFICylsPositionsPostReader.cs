/*
 * Appends a parsed CylsPositions record, passed as dynamic, to importContext.Data.CylsPositions in
 * call order; the index argument does not affect placement.
 */
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.CylsPositions
{
    [SGUFISectionPostReaderClass(SGUFISectionType.CylsPositions)]
    public class SGUFICylsPositionsPostReader : ISGUFISectionPostReader
    {
        public SGUFICylsPositionsPostReader()
        {
        }

        public void PostRead(SGUFIImportContext importContext, dynamic cylsPositionData, int index)
        {
            importContext.Data.CylsPositions.Add(cylsPositionData);
        }
    }
}
