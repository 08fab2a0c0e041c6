/*
 * Registered for Security sections, it stores the read section as CLIQSecurity on the import data,
 * replacing any earlier value. The cast fails at runtime unless the object is, or derives from,
 * SGUFISectionSecurity_1_0.
 */
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Security;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.CKeys;

[SGUFISectionPostReaderClass(SGUFISectionType.Security)]
public class SGUFISecurityPostReader : ISGUFISectionPostReader
{
    public void PostRead(SGUFIImportContext importContext, dynamic securityData, int index)
    {
        SGUFIImportedData importedData = importContext.Data;
        importedData.CLIQSecurity = (SGUFISectionSecurity_1_0)securityData;
    }
}
