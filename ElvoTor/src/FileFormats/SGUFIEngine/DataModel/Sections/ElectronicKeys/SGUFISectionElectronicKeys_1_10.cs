/*
 * Extends the 1.9 layout with one string, DestOrder, which is read only after the base chain has
 * read every field of the earlier versions.
 */
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;


namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.ElectronicKeys;

[SGUFISectionDataClass(SGUFISectionType.ElectronicKeys, 1, 10)]
public class SGUFISectionElectronicKeys_1_10 : SGUFISectionElectronicKeys_1_9
{
    public SGUFISectionElectronicKeys_1_10()
    {
    }

    /// <summary>
    /// Destination sort order (Ascending, Descending).
    /// </summary>
    public string DestOrder { get; set; }

    /// <inheritdoc/>
    public override void Read(ICustomStreamReader reader, SGUFIVersion version)
    {
        base.Read(reader, version);

        // When this check returns false, DestOrder stays null, because nothing else in this class
        // assigns it.
        if (!CanReadMoreFields(new SGUFIVersion(1, 10)))
        {
            return;
        }

        DestOrder = reader.ReadString();
    }

}
