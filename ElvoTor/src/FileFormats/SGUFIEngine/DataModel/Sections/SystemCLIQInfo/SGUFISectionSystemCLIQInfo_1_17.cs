/*
 * Adds DefaultExportCWM to the 1.16 SystemCLIQInfo section and reads SID_00_Notes after it, where
 * version 1.17 streams place the string.
 */
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.SystemCLIQInfo;

[SGUFISectionDataClass(SGUFISectionType.SystemCLIQInfo, 1, 17)]
public class SGUFISectionSystemCLIQInfo_1_17 : SGUFISectionSystemCLIQInfo_1_16
{
    public short DefaultExportCWM { get; set; }

    public override void Read(ICustomStreamReader reader, SGUFIVersion version)
    {
        base.Read(reader, version);

        if (!CanReadMoreFields(new SGUFIVersion(1, 17)))
        {
            return;
        }

        DefaultExportCWM = reader.ReadShort();
        // The 1.16 Read skipped this string for minor 17, so it is read here and only here.
        SID_00_Notes = reader.ReadString();
    }
}
