/*
 * Extends the 1.7 section with DefaultExpirationRightsDays, a single integer read after the base
 * chain. If CanReadMoreFields rejects 1.8, the value stays 0, which this class does not
 * distinguish from a stored zero.
 */
namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.SystemCLIQInfo;
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

// New fields model

[SGUFISectionDataClass(SGUFISectionType.SystemCLIQInfo, 1, 8)]
public class SGUFISectionSystemCLIQInfo_1_8 : SGUFISectionSystemCLIQInfo_1_7
{
    public int DefaultExpirationRightsDays { get; set; }

    public override void Read(ICustomStreamReader reader, SGUFIVersion version)
    {
        base.Read(reader, version);
        if (!CanReadMoreFields(new SGUFIVersion(1, 8)))
        {
            return;
        }

        DefaultExpirationRightsDays = reader.ReadInteger();
    }
}
