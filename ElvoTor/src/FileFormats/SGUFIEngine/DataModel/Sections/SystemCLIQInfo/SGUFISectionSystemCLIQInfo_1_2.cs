/*
 * Extends the 1.1 section with one boolean, TempKeyLOALProgrammed, read after everything the 1.1
 * chain reads. When CanReadMoreFields rejects 1.2, the method returns and the flag stays false,
 * while earlier fields keep what the chain read.
 */
namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.SystemCLIQInfo;
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

// New fields model

[SGUFISectionDataClass(SGUFISectionType.SystemCLIQInfo, 1, 2)]
public class SGUFISectionSystemCLIQInfo_1_2 : SGUFISectionSystemCLIQInfo_1_1
{
    public bool TempKeyLOALProgrammed { get; set; }

    public override void Read(ICustomStreamReader reader, SGUFIVersion version)
    {
        base.Read(reader, version);
        if (!CanReadMoreFields(new SGUFIVersion(1, 2)))
        {
            return;
        }

        TempKeyLOALProgrammed = reader.ReadBoolean();
    }
}
