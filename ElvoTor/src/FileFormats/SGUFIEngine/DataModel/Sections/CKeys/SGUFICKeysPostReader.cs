/*
 * Appends each CKeys section object handed over after reading to the import context's CKeys list.
 */
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.CKeys
{
    [SGUFISectionPostReaderClass(SGUFISectionType.CKeys)]
    public class SGUFICKeysPostReader : ISGUFISectionPostReader
    {
        public SGUFICKeysPostReader() { }

        public void PostRead(SGUFIImportContext importContext, object cKeyData, int index)
        {
            // Throws InvalidCastException unless cKeyData is SGUFISectionCKeys_1_16 or derived;
            // each call appends, so list order follows call order.
            importContext.Data.CKeys.Add((SGUFISectionCKeys_1_16)cKeyData);

        }
    }
}
