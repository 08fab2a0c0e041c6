/*
 * Extends the 1.1 CKeys section with firmware and board values. Base fields are read first, then
 * eight values in a fixed order, and only when the 1.2 gate passes.
 */
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.CKeys;

[SGUFISectionDataClass(SGUFISectionType.CKeys, 1, 2)]
public class SGUFISectionCKeys_1_2 : SGUFISectionCKeys_1_1
{
    public bool FuturePlanned { get; set; }

    public byte FirmwareDownloadedStatus { get; set; }

    public byte FwBoardFCode { get; set; }

    public byte FwBoardAACode { get; set; }

    public short FwBoardFlavorCode { get; set; }

    public int FwBoardMajorVersion { get; set; }

    public int FwBoardMinorVersion { get; set; }

    public int FwBoardStamp { get; set; }

    public override void Read(ICustomStreamReader reader, SGUFIVersion version)
    {
        base.Read(reader, version);
        // The gate uses this class's own version, not the version argument, which only goes to
        // base.Read. If the gate fails, the new properties keep their defaults.
        if (!CanReadMoreFields(new SGUFIVersion(1, 2)))
        {
            return;
        }
        FuturePlanned = reader.ReadBoolean();
        FirmwareDownloadedStatus = reader.ReadByte();
        FwBoardFCode = reader.ReadByte();
        FwBoardAACode = reader.ReadByte();
        FwBoardFlavorCode = reader.ReadShort();
        FwBoardMajorVersion = reader.ReadInteger();
        FwBoardMinorVersion = reader.ReadInteger();
        FwBoardStamp = reader.ReadInteger();
    }
}
