/*
 * Stores each decoded catalog products section. It casts the object to
 * SGUFISectionCatalogProducts_1_2 from the CatalogFamilies namespace and adds it to
 * Data.CatalogProducts through AddSafe.
 */
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.Extensions;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.CatalogProducts
{
    [SGUFISectionPostReaderClass(SGUFISectionType.CatalogProducts)]
    public class SGUFICatalogProductPostReader : ISGUFISectionPostReader
    {

        public SGUFICatalogProductPostReader() { } 

        public void PostRead(SGUFIImportContext importContext, dynamic catalogProductData, int index)
        {
            // The run-time cast accepts that class or a subclass of it. Any other object throws,
            // and nothing is added.
            importContext.Data.CatalogProducts.AddSafe((CatalogFamilies.SGUFISectionCatalogProducts_1_2)catalogProductData);
        }

    }

}
