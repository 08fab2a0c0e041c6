/*
 * Keeps the decoded catalog header in the import context: PostRead assigns the section object to
 * Data.CatalogHeader.
 */
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.CatalogHeader
{
    [SGUFISectionPostReaderClass(SGUFISectionType.CatalogHeader)]
    public class SGUFICatalogHeaderPostReader : ISGUFISectionPostReader
    {

        // Ctor
        public SGUFICatalogHeaderPostReader() { }

        // Methods
        public void PostRead(SGUFIImportContext importContext, dynamic catalogHeaderData, int index)
        {
            SGUFIImportedData sguFIImportedData  = importContext.Data;
            // This is a plain assignment, so if several catalog header sections are read, the last
            // one replaces the earlier ones. The dynamic value is converted to the property's type
            // at run time.
            sguFIImportedData.CatalogHeader = catalogHeaderData;
        }

    }

}
