/*
 * Adds the RemoteInUse flag to the 1.12 SystemCLIQInfo section; base.Read consumes the older
 * fields first, then one boolean follows.
 */
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.SystemCLIQInfo;

[SGUFISectionDataClass(SGUFISectionType.SystemCLIQInfo, 1, 13)]
public class SGUFISectionSystemCLIQInfo_1_13 : SGUFISectionSystemCLIQInfo_1_12
{
    public bool RemoteInUse { get; set; }

    public override void Read(ICustomStreamReader reader, SGUFIVersion version)
    {
        base.Read(reader, version);

        // When 1.13 fields can't be read, RemoteInUse keeps its default false.
        if (!CanReadMoreFields(new SGUFIVersion(1, 13)))
        {
            return;
        }

        RemoteInUse = reader.ReadBoolean();
    }
}
