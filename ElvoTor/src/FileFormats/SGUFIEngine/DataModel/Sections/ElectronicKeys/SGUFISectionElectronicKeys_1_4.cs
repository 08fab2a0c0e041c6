/*
 * Adds two integers to the 1.3 layout: the first and the last database block, read in that order
 * once the base Read has consumed the older fields.
 */
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;


namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.ElectronicKeys;

[SGUFISectionDataClass(SGUFISectionType.ElectronicKeys, 1, 4)]
public class SGUFISectionElectronicKeys_1_4 : SGUFISectionElectronicKeys_1_3
{
    public SGUFISectionElectronicKeys_1_4()
    {
    }

    /// <summary>
    /// First database block.
    /// </summary>
    public int FirstDBKBlock { get; set; }

    /// <summary>
    /// Last database block.
    /// </summary>
    public int LastDBKBlock { get; set; }

    /// <inheritdoc/>
    public override void Read(ICustomStreamReader reader, SGUFIVersion version)
    {
        base.Read(reader, version);

        // CanReadMoreFields gets only the target version, not the version argument, so its answer
        // rests on state the instance already holds.
        if (!CanReadMoreFields(new SGUFIVersion(1, 4)))
        {
            return;
        }

        FirstDBKBlock = reader.ReadInteger();
        LastDBKBlock = reader.ReadInteger();
    }

}
