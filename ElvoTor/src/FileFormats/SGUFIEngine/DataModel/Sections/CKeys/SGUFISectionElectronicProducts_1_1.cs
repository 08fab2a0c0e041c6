/*
 * Adds one integer, ComponentsAssembled, read after all 1.0 fields once the 1.1 gate passes;
 * otherwise the method returns and the value stays zero.
 */
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.CKeys;

[SGUFISectionDataClass(SGUFISectionType.ElectronicProducts, 1, 1)]
public class SGUFISectionElectronicProducts_1_1 : SGUFISectionElectronicProducts_1_0
{
    public int ComponentsAssembled { get; set; }

    public override void Read(ICustomStreamReader reader, SGUFIVersion version)
    {
        base.Read(reader, version);
        if (!CanReadMoreFields(new SGUFIVersion(1, 1)))
        {
            return;
        }
        ComponentsAssembled = reader.ReadInteger();
    }
}
