/*
 * Adds ExportToCSWVersion on top of the 1.0 fields. Read runs the 1.0 Read first. If
 * CanReadMoreFields then returns false for 1.1, whatever the 1.0 Read filled is kept and
 * ExportToCSWVersion stays 0.
 */
namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.SystemCLIQInfo;
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

// New fields model

[SGUFISectionDataClass(SGUFISectionType.SystemCLIQInfo, 1, 1)]
public class SGUFISectionSystemCLIQInfo_1_1 : SGUFISectionSystemCLIQInfo_1_0
{
    public int ExportToCSWVersion { get; set; }

    public override void Read(ICustomStreamReader reader, SGUFIVersion version)
    {
        base.Read(reader, version);
        if (!CanReadMoreFields(new SGUFIVersion(1, 1)))
        {
            return;
        }

        ExportToCSWVersion = reader.ReadInteger();
    }
}
