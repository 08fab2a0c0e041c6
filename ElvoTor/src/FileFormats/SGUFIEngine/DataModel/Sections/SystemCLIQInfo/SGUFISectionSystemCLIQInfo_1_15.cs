/*
 * Adds the UseAlternativePDFCodes flag to the 1.14 SystemCLIQInfo section as one boolean following
 * all older fields.
 */
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.SystemCLIQInfo;

[SGUFISectionDataClass(SGUFISectionType.SystemCLIQInfo, 1, 15)]
public class SGUFISectionSystemCLIQInfo_1_15 : SGUFISectionSystemCLIQInfo_1_14
{
    public bool UseAlternativePDFCodes { get; set; }

    public override void Read(ICustomStreamReader reader, SGUFIVersion version)
    {
        base.Read(reader, version);

        // When CanReadMoreFields returns false for 1.15, the flag stays false and nothing more is
        // read.
        if (!CanReadMoreFields(new SGUFIVersion(1, 15)))
        {
            return;
        }

        UseAlternativePDFCodes = reader.ReadBoolean();
    }
}
