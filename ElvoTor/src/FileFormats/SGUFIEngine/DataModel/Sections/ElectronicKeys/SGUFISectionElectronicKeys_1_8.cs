/*
 * Layout 1.8 of the section has no fields of its own. Read runs the 1.7 chain and the version
 * check, but reads nothing more.
 */
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;


namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.ElectronicKeys;

[SGUFISectionDataClass(SGUFISectionType.ElectronicKeys, 1, 8)]
public class SGUFISectionElectronicKeys_1_8 : SGUFISectionElectronicKeys_1_7
{
    public SGUFISectionElectronicKeys_1_8()
    {
    }

    /// <inheritdoc/>
    public override void Read(ICustomStreamReader reader, SGUFIVersion version)
    {
        base.Read(reader, version);

        if (!CanReadMoreFields(new SGUFIVersion(1, 8)))
        {
            return;
        }
    }

}
