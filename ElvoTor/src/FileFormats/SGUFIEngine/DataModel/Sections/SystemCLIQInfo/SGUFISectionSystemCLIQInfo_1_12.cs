/*
 * Adds the AllowIndividualChanges flag to the 1.11 SystemCLIQInfo section, read as one boolean
 * after every field of versions up to 1.11.
 */
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.SystemCLIQInfo;

[SGUFISectionDataClass(SGUFISectionType.SystemCLIQInfo, 1, 12)]
public class SGUFISectionSystemCLIQInfo_1_12 : SGUFISectionSystemCLIQInfo_1_11
{
    public bool AllowIndividualChanges { get; set; }

    public override void Read(ICustomStreamReader reader, SGUFIVersion version)
    {
        base.Read(reader, version);

        // A false result leaves AllowIndividualChanges at false.
        if (!CanReadMoreFields(new SGUFIVersion(1, 12)))
        {
            return;
        }

        AllowIndividualChanges = reader.ReadBoolean();
    }
}
