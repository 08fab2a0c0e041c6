/*
 * Marked by its attribute as the post-read step for DoorByPerson sections, it appends each record
 * it is given, unchecked, to the import data's DoorByPerson collection.
 */
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.DoorByPerson
{
    [SGUFISectionPostReaderClass(SGUFISectionType.DoorByPerson)]
    public class SGUFIDoorByPersonPostReader : ISGUFISectionPostReader
    {
        public void PostRead(SGUFIImportContext importContext, dynamic doorByPersonData, int index)
        {
            importContext.Data.DoorByPerson.Add(doorByPersonData);
        }
    }
}
