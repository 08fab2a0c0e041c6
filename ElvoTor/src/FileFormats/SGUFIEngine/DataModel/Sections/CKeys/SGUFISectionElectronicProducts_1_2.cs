/*
 * Adds the BoardVersionChecked flag after all 1.1 fields. base.Read runs first so the flag is
 * taken from the right position, and it stays false when the 1.2 gate fails.
 */
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.CKeys;

[SGUFISectionDataClass(SGUFISectionType.ElectronicProducts, 1, 2)]
public class SGUFISectionElectronicProducts_1_2 : SGUFISectionElectronicProducts_1_1
{
    public bool BoardVersionChecked { get; set; }

    public override void Read(ICustomStreamReader reader, SGUFIVersion version)
    {
        base.Read(reader, version);
        if (!CanReadMoreFields(new SGUFIVersion(1, 2)))
        {
            return;
        }
        BoardVersionChecked = reader.ReadBoolean();
    }
}
