/*
 * Adds the Wipe flag as the one field after the 1.4 data. It is read only when the 1.5 gate passes
 * and otherwise remains false.
 */
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.CKeys;

[SGUFISectionDataClass(SGUFISectionType.ElectronicProducts, 1, 5)]
public class SGUFISectionElectronicProducts_1_5 : SGUFISectionElectronicProducts_1_4
{
    public bool Wipe { get; set; }

    public override void Read(ICustomStreamReader reader, SGUFIVersion version)
    {
        base.Read(reader, version);
        if (!CanReadMoreFields(new SGUFIVersion(1, 5)))
        {
            return;
        }
        Wipe = reader.ReadBoolean();
    }
}
