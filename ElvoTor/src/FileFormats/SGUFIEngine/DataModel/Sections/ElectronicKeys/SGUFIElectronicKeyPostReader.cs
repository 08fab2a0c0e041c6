/*
 * Runs after an electronic key section record has been read: PostRead adds that record to the
 * import context's ElectronicKeys collection.
 */
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.ElectronicKeys
{
    [SGUFISectionPostReaderClass(SGUFISectionType.ElectronicKeys)]
    public class SGUFIElectronicKeyPostReader : ISGUFISectionPostReader
    {
        public SGUFIElectronicKeyPostReader()
        {
        }

        public void PostRead(SGUFIImportContext importContext, dynamic electronicKeyData, int index)
        {
            // The record is dynamic, so which Add overload is used is decided at run time from the
            // record's actual type.
            importContext.Data.ElectronicKeys.Add(electronicKeyData);
        }
    }
}
