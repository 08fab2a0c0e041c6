/*
 * Adds one short, DatabaseEncryption, to the 1.10 SystemCLIQInfo section, read after all
 * earlier-version fields.
 */
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.SystemCLIQInfo;

[SGUFISectionDataClass(SGUFISectionType.SystemCLIQInfo, 1, 11)]
public class SGUFISectionSystemCLIQInfo_1_11 : SGUFISectionSystemCLIQInfo_1_10
{
    public short DatabaseEncryption { get; set; }

    public override void Read(ICustomStreamReader reader, SGUFIVersion version)
    {
        base.Read(reader, version);

        // If CanReadMoreFields returns false for 1.11, Read stops here and DatabaseEncryption
        // stays 0.
        if (!CanReadMoreFields(new SGUFIVersion(1, 11)))
        {
            return;
        }

        DatabaseEncryption = reader.ReadShort();
    }
}
