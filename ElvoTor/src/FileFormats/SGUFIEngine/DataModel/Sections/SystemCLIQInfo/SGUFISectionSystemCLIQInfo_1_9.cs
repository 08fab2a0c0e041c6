/*
 * Extends the 1.8 section with two groups of three values, one for master and one for normal, each
 * read as short, boolean, short. A full read of a 1.9 section fills fields level by level from 1.0
 * up to 1.8 before these six reads.
 */
namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.SystemCLIQInfo;
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

// New fields model

[SGUFISectionDataClass(SGUFISectionType.SystemCLIQInfo, 1, 9)]
public class SGUFISectionSystemCLIQInfo_1_9 : SGUFISectionSystemCLIQInfo_1_8
{
    public short SID_00_Master_Suggestion { get; set; }
    public bool SID_00_Master_Visible { get; set; }
    public short SID_00_Master_Behavior { get; set; }
    public short SID_00_Normal_Suggestion { get; set; }
    public bool SID_00_Normal_Visible { get; set; }
    public short SID_00_Normal_Behavior { get; set; }

    public override void Read(ICustomStreamReader reader, SGUFIVersion version)
    {
        base.Read(reader, version);
        if (!CanReadMoreFields(new SGUFIVersion(1, 9)))
        {
            return;
        }

        SID_00_Master_Suggestion = reader.ReadShort();
        SID_00_Master_Visible = reader.ReadBoolean();
        SID_00_Master_Behavior = reader.ReadShort();

        // The normal group follows the master group directly, in the same short, boolean, short
        // pattern.
        SID_00_Normal_Suggestion = reader.ReadShort();
        SID_00_Normal_Visible = reader.ReadBoolean();
        SID_00_Normal_Behavior = reader.ReadShort();
    }
}
