/*
 * Appends a parsed Cylinders record, passed as dynamic, to importContext.Data.Cylinders, so
 * records accumulate in the order PostRead is called; the index argument plays no part in where
 * the record goes.
 */
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Cylinders
{
    [SGUFISectionPostReaderClass(SGUFISectionType.Cylinders)]
    public class SGUFICylinderPostReader : ISGUFISectionPostReader
    {
        public SGUFICylinderPostReader()
        {
        }

        public void PostRead(SGUFIImportContext importContext, dynamic cylinderData, int index)
        {
            importContext.Data.Cylinders.Add(cylinderData);
        }
    }
}
