/*
 * Stores the read Company section object as the import context's single Company value.
 */
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Company
{
    [SGUFISectionPostReaderClass(SGUFISectionType.Company)]
    public class SGUFICompanyPostReader : ISGUFISectionPostReader
    {
        public SGUFICompanyPostReader()
        { }

        public void PostRead(SGUFIImportContext importContext, object companyData, int index)
        {
            var data = importContext.Data;
            // Throws InvalidCastException unless companyData is SGUFISectionCompany_1_1 or
            // derived; a second call replaces the first.
            data.Company = (SGUFISectionCompany_1_1)companyData;
        }
    }
}
