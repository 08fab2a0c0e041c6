/*
 * Reads the ElectronicKeys section at layout 1.1. It reuses the 1.0 read through the base call,
 * then, when CanReadMoreFields allows 1.1, reads two booleans for the timer and extended memory
 * wishes.
 */
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;


namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.ElectronicKeys;

[SGUFISectionDataClass(SGUFISectionType.ElectronicKeys, 1, 1)]
public class SGUFISectionElectronicKeys_1_1 : SGUFISectionElectronicKeys_1_0
{
    public SGUFISectionElectronicKeys_1_1()
    {
    }

    /// <summary>
    /// Timer feature Wished
    /// </summary>
    public bool TimerWished { get; set; }

    /// <summary>
    /// Extended Memory feature Wished
    /// </summary>
    public bool ExtendedMemoryWished { get; set; }

    /// <inheritdoc/>
    public override void Read(ICustomStreamReader reader, SGUFIVersion version)
    {
        base.Read(reader, version);

        if (!CanReadMoreFields(new SGUFIVersion(1, 1)))
        {
            return;
        }

        // TimerWished comes before ExtendedMemoryWished in the stream, so swapping these reads
        // would swap the two values.
        TimerWished = reader.ReadBoolean();
        ExtendedMemoryWished = reader.ReadBoolean();
    }

}
