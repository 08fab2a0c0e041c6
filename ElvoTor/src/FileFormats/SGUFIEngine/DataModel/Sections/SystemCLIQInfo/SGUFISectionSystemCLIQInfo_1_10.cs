/*
 * Extends the 1.9 SystemCLIQInfo section with two boolean flags that are read after all the 1.9
 * fields.
 */
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.SystemCLIQInfo;

[SGUFISectionDataClass(SGUFISectionType.SystemCLIQInfo, 1, 10)]
public class SGUFISectionSystemCLIQInfo_1_10 : SGUFISectionSystemCLIQInfo_1_9
{
    public bool A5System { get; set; }

    public bool OnlyASIC2 { get; set; }

    public override void Read(ICustomStreamReader reader, SGUFIVersion version)
    {
        // The base fields come before the flags in the stream.
        base.Read(reader, version);

        // When CanReadMoreFields returns false for 1.10, both flags stay false.
        if (!CanReadMoreFields(new SGUFIVersion(1, 10)))
        {
            return;
        }

        A5System = reader.ReadBoolean();
        OnlyASIC2 = reader.ReadBoolean();
    }
}
