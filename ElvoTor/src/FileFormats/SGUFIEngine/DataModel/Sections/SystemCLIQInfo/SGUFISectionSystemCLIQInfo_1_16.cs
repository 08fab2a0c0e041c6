/*
 * Adds SID_00_Notes to the 1.15 SystemCLIQInfo section, read here only when the minor version is
 * below 17.
 */
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.SystemCLIQInfo;

[SGUFISectionDataClass(SGUFISectionType.SystemCLIQInfo, 1, 16)]
public class SGUFISectionSystemCLIQInfo_1_16 : SGUFISectionSystemCLIQInfo_1_15
{
    public string SID_00_Notes { get; set; }

    public override void Read(ICustomStreamReader reader, SGUFIVersion version)
    {
        base.Read(reader, version);

        if (!CanReadMoreFields(new SGUFIVersion(1, 16)))
        {
            return;
        }

        // For 1.16, Minor 16 < 17, so the string is read here; for 1.17 it is skipped, since 1.17
        // streams place it after DefaultExportCWM.
        if (version.Major >= 1)
        {
            if (version.Minor < 17)
            {
                SID_00_Notes = reader.ReadString();
            }
        }
    }
}
