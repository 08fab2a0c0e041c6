/*
 * Adds one boolean, TimeWindowsWished, to the 1.5 layout. It is read after the base chain,
 * including the 1.5 time windows.
 */
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;


namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.ElectronicKeys;

[SGUFISectionDataClass(SGUFISectionType.ElectronicKeys, 1, 6)]
public class SGUFISectionElectronicKeys_1_6 : SGUFISectionElectronicKeys_1_5
{
    public SGUFISectionElectronicKeys_1_6()
    {
    }

    /// <summary>
    /// Time Windows wished.
    /// </summary>
    public bool TimeWindowsWished { get; set; }

    /// <inheritdoc/>
    public override void Read(ICustomStreamReader reader, SGUFIVersion version)
    {
        base.Read(reader, version);

        // On a false result the property keeps its default of false, and the stream is left where
        // the base chain stopped.
        if (!CanReadMoreFields(new SGUFIVersion(1, 6)))
        {
            return;
        }

        TimeWindowsWished = reader.ReadBoolean();
    }

}
