/*
 * Adds three ExportUpgradeFWs flags to the 1.13 SystemCLIQInfo section, read as consecutive
 * booleans after the older fields.
 */
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.SystemCLIQInfo;

[SGUFISectionDataClass(SGUFISectionType.SystemCLIQInfo, 1, 14)]
public class SGUFISectionSystemCLIQInfo_1_14 : SGUFISectionSystemCLIQInfo_1_13
{
    public bool ExportUpgradeFWsSysKeys { get; set; }

    public bool ExportUpgradeFWsKeys { get; set; }

    public bool ExportUpgradeFWsCyls { get; set; }

    public override void Read(ICustomStreamReader reader, SGUFIVersion version)
    {
        base.Read(reader, version);

        // A false result leaves all three flags false.
        if (!CanReadMoreFields(new SGUFIVersion(1, 14)))
        {
            return;
        }

        // The stream order is SysKeys, Keys, Cyls, so reordering these reads would swap the
        // values.
        ExportUpgradeFWsSysKeys = reader.ReadBoolean();
        ExportUpgradeFWsKeys = reader.ReadBoolean();
        ExportUpgradeFWsCyls = reader.ReadBoolean();
    }
}
