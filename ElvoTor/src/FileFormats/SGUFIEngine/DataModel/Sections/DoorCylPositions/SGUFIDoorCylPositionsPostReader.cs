/*
 * Adds each door cylinder position record to the import data and indexes its DCPosition under the
 * pair of its element type and element PID, throwing if that position value is already indexed.
 */
using ElvoTor.CustomExceptions.Systems;
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using System;
using System.Linq;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.DoorCylPositions
{
    [SGUFISectionPostReaderClass(SGUFISectionType.DoorCylPositions)]
    public class SGUFIDoorCylPositionsPostReader : ISGUFISectionPostReader
    {
        public void PostRead(SGUFIImportContext importContext, dynamic doorCylPositionData, int index)
        {
            // The record is appended before the duplicate check, so one that triggers the
            // exception is already in DoorCylPositions.
            importContext.Data.DoorCylPositions.Add(doorCylPositionData);
            // The cast requires a 1.2 record or a subclass of it.
            var doorCylPosition = (SGUFISectionDoorCylPositions_1_2)doorCylPositionData;

            if (importContext.Data.Lookups.DictionaryDoorCylPositions.Values.Contains(doorCylPosition.DCPosition))
            {
                throw new SystemsMigratingIncorrectPositionValuesException();
            }

            importContext.Data.Lookups.DictionaryDoorCylPositions.Add(new Tuple<int, int>(doorCylPosition.ElementType, doorCylPosition.ElementPID), doorCylPosition.DCPosition);
        }
    }
}
