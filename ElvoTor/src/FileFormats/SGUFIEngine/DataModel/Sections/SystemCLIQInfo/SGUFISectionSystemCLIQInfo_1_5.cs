/*
 * Extends the 1.4 section with the RemoteSystem flag, read last after the whole base chain. A
 * false CanReadMoreFields result for 1.5 returns early, so RemoteSystem stays false and this
 * method reads nothing more.
 */
namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.SystemCLIQInfo;
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

// New fields model

[SGUFISectionDataClass(SGUFISectionType.SystemCLIQInfo, 1, 5)]
public class SGUFISectionSystemCLIQInfo_1_5 : SGUFISectionSystemCLIQInfo_1_4
{
    public bool RemoteSystem { get; set; }

    public override void Read(ICustomStreamReader reader, SGUFIVersion version)
    {
        base.Read(reader, version);
        if (!CanReadMoreFields(new SGUFIVersion(1, 5)))
        {
            return;
        }

        RemoteSystem = reader.ReadBoolean();
    }
}
