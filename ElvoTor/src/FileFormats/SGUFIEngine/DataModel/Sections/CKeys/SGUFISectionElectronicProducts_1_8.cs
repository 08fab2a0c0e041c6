/*
 * Adds an integer id and the IUID string after the 1.7 fields, read only under the 1.8 gate. If
 * the gate fails, IDElecProduct stays zero and IUID stays null.
 */
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.CKeys;

[SGUFISectionDataClass(SGUFISectionType.ElectronicProducts, 1, 8)]
public class SGUFISectionElectronicProducts_1_8 : SGUFISectionElectronicProducts_1_7
{
    public int IDElecProduct { get; set; }

    public string IUID { get; set; }

    public override void Read(ICustomStreamReader reader, SGUFIVersion version)
    {
        base.Read(reader, version);
        if (!CanReadMoreFields(new SGUFIVersion(1, 8)))
        {
            return;
        }
        IDElecProduct = reader.ReadInteger();
        IUID = reader.ReadString();
    }
}
