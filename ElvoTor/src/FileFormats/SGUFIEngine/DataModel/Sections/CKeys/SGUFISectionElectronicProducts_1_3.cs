/*
 * Adds a boolean and an integer after the 1.2 fields, read only when the 1.3 gate passes. On
 * failure ScheduleOverMidNight stays false and NrTimeWindows stays zero.
 */
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.CKeys;

[SGUFISectionDataClass(SGUFISectionType.ElectronicProducts, 1, 3)]
public class SGUFISectionElectronicProducts_1_3 : SGUFISectionElectronicProducts_1_2
{
    public bool ScheduleOverMidNight { get; set; }

    public int NrTimeWindows { get; set; }

    public override void Read(ICustomStreamReader reader, SGUFIVersion version)
    {
        base.Read(reader, version);
        if (!CanReadMoreFields(new SGUFIVersion(1, 3)))
        {
            return;
        }
        // The boolean is read before the integer; swapping them would misread both.
        ScheduleOverMidNight = reader.ReadBoolean();
        NrTimeWindows = reader.ReadInteger();
    }
}
