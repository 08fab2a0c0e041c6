/*
 * Takes each firmware record after it is read, appends it to the import context's firmware list
 * and, when its PID is non-zero, also indexes it by PID in the firmware lookup dictionary.
 */
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Firmwares;
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Firmwares
{
    [SGUFISectionPostReaderClass(SGUFISectionType.Firmwares)]
    public class SGUFIFirmwarePostReader : ISGUFISectionPostReader
    {
        #region Constructors
        public SGUFIFirmwarePostReader()
            : base()
        {

        }
        #endregion Constructors

        #region Methods
        public void PostRead(SGUFIImportContext importContext, dynamic firmwareData, int index)
        {
            importContext.Data.Firmwares.Add(firmwareData);

            // The conversion succeeds only for an instance of the 1.15 class or a subclass of it,
            // and the list entry above is made before it; a PID of zero keeps the record in the
            // list but gives it no lookup entry.
            var firmware = (SGUFISectionFirmwares_1_15)firmwareData;
            if (firmware.PID != 0)
            {
                importContext.Data.Lookups.DictionaryFirmwares.Add(firmware.PID, firmware);
            }
        }
        #endregion Methods
    }
}
