/*
 * Adds the ATClose flag after the 1.6 fields. Because base.Read consumes every earlier field
 * first, the flag is read at the right offset; it stays false when the 1.7 gate fails.
 */
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.CKeys;

[SGUFISectionDataClass(SGUFISectionType.ElectronicProducts, 1, 7)]
public class SGUFISectionElectronicProducts_1_7 : SGUFISectionElectronicProducts_1_6
{
    public bool ATClose { get; set; }

    public override void Read(ICustomStreamReader reader, SGUFIVersion version)
    {
        base.Read(reader, version);
        if (!CanReadMoreFields(new SGUFIVersion(1, 7)))
        {
            return;
        }
        ATClose = reader.ReadBoolean();
    }
}
