/*
 * Reads a version 1.1 Firmwares section, which has the version 1.0 fields read by the base class
 * followed by one extra string.
 */
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Firmwares;

[SGUFISectionDataClass(SGUFISectionType.Firmwares, 1, 1)]
public class SGUFISectionFirmwares_1_1 : SGUFISectionFirmwares_1_0
{
    #region Firmwares_1_1
    public string InternalName { get; set; }
    #endregion

    public override void Read(ICustomStreamReader reader, SGUFIVersion version)
    {
        base.Read(reader, version);

        // If this check rejects version 1.1, the method stops after the base fields and
        // InternalName keeps its default of null.
        if (!CanReadMoreFields(new(1, 1))) return;

        InternalName = reader.ReadString();
    }
}
