/*
 * Stores a read system free info section on the import context's data: PostRead casts the dynamic
 * section object to SGUFISectionSystemFreeInfo_1_0 and assigns it to SystemFreeInfo.
 */
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.SystemsCounters;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.SystemsFreeInfo;
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.SystemsCounters
{
    [SGUFISectionPostReaderClass(SGUFISectionType.SystemFreeInfo)]
    public class SGUFISystemFreeInfoPostReader : ISGUFISectionPostReader
    {
        public SGUFISystemFreeInfoPostReader() { }

        public void PostRead(SGUFIImportContext importContext, dynamic systemFreeInfoData, int index)
        {
            SGUFIImportedData importedData = importContext.Data;

            // Each call replaces the previous value, so when several sections reach this method,
            // only the last one remains.
            importedData.SystemFreeInfo = (SGUFISectionSystemFreeInfo_1_0)systemFreeInfoData;
        }
    }
}
