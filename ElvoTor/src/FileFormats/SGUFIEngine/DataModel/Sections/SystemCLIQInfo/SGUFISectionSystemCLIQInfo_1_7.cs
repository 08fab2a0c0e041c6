/*
 * Extends the 1.6 section with two flags, CylGroupsSystem and AllowMixLOALStates, read in that
 * order after the base chain. Both are guarded by one CanReadMoreFields check for 1.7, so either
 * both are read or both stay false.
 */
namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.SystemCLIQInfo;
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

// New fields model

[SGUFISectionDataClass(SGUFISectionType.SystemCLIQInfo, 1, 7)]
public class SGUFISectionSystemCLIQInfo_1_7 : SGUFISectionSystemCLIQInfo_1_6
{
    public bool CylGroupsSystem { get; set; }
    public bool AllowMixLOALStates { get; set; }

    public override void Read(ICustomStreamReader reader, SGUFIVersion version)
    {
        base.Read(reader, version);
        if (!CanReadMoreFields(new SGUFIVersion(1, 7)))
        {
            return;
        }

        CylGroupsSystem = reader.ReadBoolean();
        AllowMixLOALStates = reader.ReadBoolean();
    }
}
