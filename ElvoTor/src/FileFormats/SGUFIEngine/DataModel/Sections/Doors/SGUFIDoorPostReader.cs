/*
 * Appends each door record, once read, to the import context's door list.
 */
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Doors
{
    [SGUFISectionPostReaderClass(SGUFISectionType.Doors)]
    public class SGUFIDoorPostReader : ISGUFISectionPostReader
    {
        #region Constructors

        public SGUFIDoorPostReader()
        {
        }
        #endregion

        #region ISGUFISectionPostReader Members
        
        public void PostRead(SGUFIImportContext importContext, object doorData, int index)
        {
            // The dynamic cast defers overload choice to run time, so Add only succeeds if the
            // record's actual type fits the Doors list.
            importContext.Data.Doors.Add((dynamic)doorData);
        }
        #endregion
    }
}
