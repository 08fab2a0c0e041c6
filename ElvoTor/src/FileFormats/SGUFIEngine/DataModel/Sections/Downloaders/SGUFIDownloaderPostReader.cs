/*
 * Appends each downloader record, once read, to the import context's downloader list.
 */
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Downloaders
{
    [SGUFISectionPostReaderClass(SGUFISectionType.Downloaders)]
    public class SGUFIDownloaderPostReader : ISGUFISectionPostReader
    {
        #region Constructors

        public SGUFIDownloaderPostReader()
        {
        }
        #endregion

        #region ISGUFISectionPostReader Members
        
        public void PostRead(SGUFIImportContext importContext, object downloaderData, int index)
        {
            // With the dynamic cast, Add is bound at run time and fails there if the record's
            // actual type does not fit the Downloaders list.
            importContext.Data.Downloaders.Add((dynamic)downloaderData);
        }
        #endregion
    }
}
