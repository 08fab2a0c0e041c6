/*
 * Appends each decoded PersonBySystem section object to importContext.Data.PersonBySystem; the
 * class attribute binds this post-reader to that section type.
 */
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;


namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.PersonBySystem
{
    [SGUFISectionPostReaderClass(SGUFISectionType.PersonBySystem)]
    public class SGUFIPersonBySystemPostReader : ISGUFISectionPostReader
    {
        public SGUFIPersonBySystemPostReader()
        {
            // Nothing to do
        }

        public void PostRead(SGUFIImportContext importContext, object PersonBySystemData, int index)
        {
            // Because the call binds through dynamic, a type mismatch shows up at run time rather
            // than at compile time.
            importContext.Data.PersonBySystem.Add((dynamic)PersonBySystemData);
        }
    }
}
