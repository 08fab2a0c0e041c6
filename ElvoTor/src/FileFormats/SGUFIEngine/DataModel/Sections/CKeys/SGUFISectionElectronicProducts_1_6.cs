/*
 * Adds the SeqLock fields after the 1.5 data, read under the 1.6 gate.
 */
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.CKeys;

[SGUFISectionDataClass(SGUFISectionType.ElectronicProducts, 1, 6)]
public class SGUFISectionElectronicProducts_1_6 : SGUFISectionElectronicProducts_1_5
{
    public bool SeqLock { get; set; }

    public bool KeyForSeqLock { get; set; }

    public short SeqLockTimeOut { get; set; }

    public override void Read(ICustomStreamReader reader, SGUFIVersion version)
    {
        base.Read(reader, version);
        if (!CanReadMoreFields(new SGUFIVersion(1, 6)))
        {
            return;
        }
        // Two booleans then a short, in that order. When the gate fails, all three keep their
        // defaults of false, false and zero.
        SeqLock = reader.ReadBoolean();
        KeyForSeqLock = reader.ReadBoolean();
        SeqLockTimeOut = reader.ReadShort();
    }
}
