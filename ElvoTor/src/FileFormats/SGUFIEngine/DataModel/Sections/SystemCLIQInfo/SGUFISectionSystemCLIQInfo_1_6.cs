/*
 * Extends the 1.5 section with the ConvertedToCWM flag. The base Read fills all fields up to 1.5
 * first. One more boolean is then taken only if CanReadMoreFields accepts 1.6; otherwise
 * ConvertedToCWM remains false.
 */
namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.SystemCLIQInfo;
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

// New fields model

[SGUFISectionDataClass(SGUFISectionType.SystemCLIQInfo, 1, 6)]
public class SGUFISectionSystemCLIQInfo_1_6 : SGUFISectionSystemCLIQInfo_1_5
{
    public bool ConvertedToCWM { get; set; }

    public override void Read(ICustomStreamReader reader, SGUFIVersion version)
    {
        base.Read(reader, version);
        if (!CanReadMoreFields(new SGUFIVersion(1, 6)))
        {
            return;
        }

        ConvertedToCWM = reader.ReadBoolean();
    }
}
