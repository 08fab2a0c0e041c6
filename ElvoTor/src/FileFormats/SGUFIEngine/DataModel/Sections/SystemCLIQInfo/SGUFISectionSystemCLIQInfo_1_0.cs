/*
 * Reads version 1.0 of the SystemCLIQInfo section, the root of a chain in which each later version
 * class in this document derives from the one before it. Each class calls the previous Read first,
 * so fields are filled oldest version first. After base.Read, a false CanReadMoreFields result for
 * 1.0 leaves all eight fields at their defaults.
 */
namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.SystemCLIQInfo;

using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

[SGUFISectionDataClass(SGUFISectionType.SystemCLIQInfo, 1, 0)]
public class SGUFISectionSystemCLIQInfo_1_0 : SGUFISectionData
{
    public int IDSystem { get; set; }      // SPCOMM_GENERAL.ID_SYSTEM e FIRMWARE.ID_SYSTEM
    public short KeyProgrammingMode { get; set; }
    public short CylProgrammingMode { get; set; }
    public bool IsLastVersion { get; set; }
    public int FromVersion { get; set; }
    public int ToVersion { get; set; }
    public short CKeyProgrammingMode { get; set; }
    public short ProgrammingLevel { get; set; }

    public override void Read(ICustomStreamReader reader, SGUFIVersion version)
    {
        base.Read(reader, version);
        if (!CanReadMoreFields(new SGUFIVersion(1, 0)))
        {
            return;
        }

        // The fields have different widths (int, short and bool), so each reader call must match
        // the stored field type as well as its position.
        IDSystem = reader.ReadInteger();
        KeyProgrammingMode = reader.ReadShort();
        CylProgrammingMode = reader.ReadShort();
        IsLastVersion = reader.ReadBoolean();
        FromVersion = reader.ReadInteger();
        ToVersion = reader.ReadInteger();
        CKeyProgrammingMode = reader.ReadShort();
        ProgrammingLevel = reader.ReadShort();
    }
}
