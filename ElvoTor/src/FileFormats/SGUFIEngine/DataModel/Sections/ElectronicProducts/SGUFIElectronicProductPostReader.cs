/*
 * Registers each electronic-products record read from the file in the import context, adding it
 * both to the context's product list and to a lookup keyed by its PID. The attribute binds this
 * post-reader to the ElectronicProducts section type.
 */
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.CKeys;
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.ElectronicProducts
{
    [SGUFISectionPostReaderClass(SGUFISectionType.ElectronicProducts)]
    public class SGUFIElectronicProductPostReader : ISGUFISectionPostReader
    {
        public SGUFIElectronicProductPostReader() : base()
        {
        }
        public void PostRead(SGUFIImportContext importContext, object electronicProductData, int index)
        {
            // The incoming object must be a SGUFISectionElectronicProducts_1_20, or this cast
            // throws before anything is stored.
            importContext.Data.ElectronicProducts.Add((SGUFISectionElectronicProducts_1_20)electronicProductData);
            SGUFISectionElectronicProducts_1_20 electronicProducts = (SGUFISectionElectronicProducts_1_20)electronicProductData;
            // This runs after the list append, so if adding the PID to the lookup fails, the
            // record is already in the list.
            importContext.Data.Lookups.DictionaryElectronicProducts.Add(electronicProducts.PID, electronicProducts);
        }
    }
}
