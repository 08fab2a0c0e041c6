/*
 * Extends the 1.3 section with the SeqLockUsed flag. Because Read calls the 1.3 Read first, this
 * boolean is taken only after the time zone and DST values. If CanReadMoreFields rejects 1.4, it
 * stays false.
 */
namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.SystemCLIQInfo;
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

// New fields model

[SGUFISectionDataClass(SGUFISectionType.SystemCLIQInfo, 1, 4)]
public class SGUFISectionSystemCLIQInfo_1_4 : SGUFISectionSystemCLIQInfo_1_3
{
    public bool SeqLockUsed { get; set; }

    public override void Read(ICustomStreamReader reader, SGUFIVersion version)
    {
        base.Read(reader, version);
        if (!CanReadMoreFields(new SGUFIVersion(1, 4)))
        {
            return;
        }

        SeqLockUsed = reader.ReadBoolean();
    }
}
