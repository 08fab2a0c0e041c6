using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;


namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.ElectronicKeys;

[SGUFISectionDataClass(SGUFISectionType.ElectronicKeys, 1, 3)]
public class SGUFISectionElectronicKeys_1_3 : SGUFISectionElectronicKeys_1_2
{
    public SGUFISectionElectronicKeys_1_3()
    {
    }

    /// <summary>
    /// Board firmware download status
    /// </summary>
    public byte FirmwareDownloadedStatus { get; set; }

    /// <summary>
    /// Acronym of the board firmware maker
    /// </summary>
    public byte FwBoardFCode { get; set; }

    /// <summary>
    /// Acronym for the Firmware type
    /// </summary>
    public byte FwBoardAACode { get; set; }

    /// <summary>
    /// Firmware version design type
    /// </summary>
    public short FwBoardFlavorCode { get; set; }

    /// <summary>
    /// Firmware major version.
    /// </summary>
    public int FwBoardMajorVersion { get; set; }

    /// <summary>
    /// Firmware minor version.
    /// </summary>
    public int FwBoardMinorVersion { get; set; }

    /// <summary>
    /// Firmware tags
    /// </summary>
    public int FwBoardStamp { get; set; }

    /// <inheritdoc/>
    public override void Read(ICustomStreamReader reader, SGUFIVersion version)
    {
        // All fields up to 1.2 are read before the firmware block.
        base.Read(reader, version);

        // Before 1.3 all firmware fields stay zero.
        if (!CanReadMoreFields(new SGUFIVersion(1, 3)))
        {
            return;
        }

        // Mixed widths: three bytes, one short, then three ints. With 2-byte shorts and 4-byte
        // ints this block is 17 bytes, so changing any read type shifts every later field.
        FirmwareDownloadedStatus = reader.ReadByte();
        FwBoardFCode = reader.ReadByte();
        FwBoardAACode = reader.ReadByte();
        FwBoardFlavorCode = reader.ReadShort();
        FwBoardMajorVersion = reader.ReadInteger();
        FwBoardMinorVersion = reader.ReadInteger();
        FwBoardStamp = reader.ReadInteger();
    }

}
