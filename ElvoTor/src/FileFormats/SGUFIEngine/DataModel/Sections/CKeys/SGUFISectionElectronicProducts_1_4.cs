/*
 * Adds a single short, Level, read after every 1.3 field when the 1.4 gate passes. If the gate
 * fails, Level keeps its default of zero and no further reads happen here.
 */
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.CKeys;

[SGUFISectionDataClass(SGUFISectionType.ElectronicProducts, 1, 4)]
public class SGUFISectionElectronicProducts_1_4 : SGUFISectionElectronicProducts_1_3
{
    public short Level { get; set; }

    public override void Read(ICustomStreamReader reader, SGUFIVersion version)
    {
        base.Read(reader, version);
        if (!CanReadMoreFields(new SGUFIVersion(1, 4)))
        {
            return;
        }
        Level = reader.ReadShort();
    }
}
