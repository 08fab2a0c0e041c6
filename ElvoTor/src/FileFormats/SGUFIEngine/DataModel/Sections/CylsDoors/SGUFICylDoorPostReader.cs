/*
 * Appends a parsed CylsDoors record, passed as dynamic, to importContext.Data.CylsDoors, in the
 * order PostRead is called; the index argument does not change where the record goes.
 */
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.CylsDoors
{
    [SGUFISectionPostReaderClass(SGUFISectionType.CylsDoors)]
    public class SGUFICylDoorPostReader : ISGUFISectionPostReader
    {
        public SGUFICylDoorPostReader()
        {
        }

        public void PostRead(SGUFIImportContext importContext, dynamic cylDoorData, int index)
        {
            importContext.Data.CylsDoors.Add(cylDoorData);
        }
    }
}
