/*
 * Runs after each SystemProducts section has been read. It appends the parsed section object to
 * the SystemProducts collection held in the import context's data.
 */
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.FileFormats.SGUFIEngine.Types;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.SystemProducts
{
    [SGUFISectionPostReaderClass(Types.SGUFISectionType.SystemProducts)]
    public class SGUFISystemProductPostReader : ISGUFISectionPostReader
    {
        #region Constructors
        public SGUFISystemProductPostReader()
        {

        }

        #endregion

        #region Methods

        public void PostRead(SGUFIImportContext importContext, dynamic systemProductData, int index)
        {
            // systemProductData is dynamic, so this Add call is bound at run time against the
            // element type of the collection.
            importContext.Data.SystemProducts.Add(systemProductData);
        }

        #endregion
    }
}
