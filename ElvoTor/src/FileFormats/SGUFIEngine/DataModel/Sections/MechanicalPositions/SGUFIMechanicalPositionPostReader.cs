/*
 * Appends each decoded MechanicalPositions section object to
 * importContext.Data.MechanicalPositions.
 */
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;


namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.MechanicalPositions
{
    [SGUFISectionPostReaderClass(SGUFISectionType.MechanicalPositions)]
    public class SGUFIMechanicalPositionPostReader : ISGUFISectionPostReader
    {
        public SGUFIMechanicalPositionPostReader()
        {
            // Nothing to do
        }

        public void PostRead(SGUFIImportContext importContext, object mechanicalPositionData, int index)
        {
            // The dynamic cast defers resolving Add to run time, so the object's actual type must
            // fit the list's element type or a RuntimeBinderException is thrown.
            importContext.Data.MechanicalPositions.Add((dynamic)mechanicalPositionData);
        }
    }
}
