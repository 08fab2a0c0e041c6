/*
 * Post reader registered for the EncryptedFirmwares section type; it appends each read section
 * object to the import context's EncryptedFirmwares collection.
 */
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.EncryptedFirmwares;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Groups
{
    [SGUFISectionPostReaderClass(SGUFISectionType.EncryptedFirmwares)]
    public class SGUFIEncryptedFirmwarePostReader : ISGUFISectionPostReader
    {
        public SGUFIEncryptedFirmwarePostReader()
        {
        }
        public void PostRead(SGUFIImportContext importContext, dynamic encryptedFirmwareData, int index)
        {            
            // The argument is dynamic, so this Add call is bound at run time to the object's
            // actual type.
            importContext.Data.EncryptedFirmwares.Add(encryptedFirmwareData);
        }
    }
}
