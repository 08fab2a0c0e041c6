/*
 * Adds one boolean, Reserved, to the 1.6 layout. Its value is read and stored, but nothing here
 * acts on it.
 */
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;


namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.ElectronicKeys;

[SGUFISectionDataClass(SGUFISectionType.ElectronicKeys, 1, 7)]
public class SGUFISectionElectronicKeys_1_7 : SGUFISectionElectronicKeys_1_6
{
    public SGUFISectionElectronicKeys_1_7()
    {
    }

    /// <summary>
    /// Reserved
    /// </summary>
    public bool Reserved { get; set; }

    /// <inheritdoc/>
    public override void Read(ICustomStreamReader reader, SGUFIVersion version)
    {
        base.Read(reader, version);

        if (!CanReadMoreFields(new SGUFIVersion(1, 7)))
        {
            return;
        }

        // The value must be consumed so that reads for 1.8 and later start at the right stream
        // position.
        Reserved = reader.ReadBoolean();
    }

}
