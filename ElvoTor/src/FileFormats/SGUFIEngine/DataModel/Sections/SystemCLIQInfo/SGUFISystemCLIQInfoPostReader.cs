/*
 * Runs after a SystemCLIQInfo section has been read and stores the section object on the import
 * context's data as SystemCLIQInfo. Because it assigns rather than collects, a later call replaces
 * the object stored by an earlier one.
 */
namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.SystemCLIQInfo;

using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.FileFormats.SGUFIEngine.DataModel;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.SystemCLIQInfo;

[SGUFISectionPostReaderClass(SGUFISectionType.SystemCLIQInfo)]
public class SGUFISystemCLIQInfoPostReader : ISGUFISectionPostReader
{
    public void PostRead(
        SGUFIImportContext importContext,
        dynamic systemCLIQInfoData,
        int index)
    {
        SGUFIImportedData data = importContext.Data;
        data.SystemCLIQInfo = systemCLIQInfoData;
    }
}
