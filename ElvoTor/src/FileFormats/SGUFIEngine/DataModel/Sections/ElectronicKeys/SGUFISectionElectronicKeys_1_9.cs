/*
 * Adds to the 1.8 layout two booleans for the prepared sequence lock, its current setting and its
 * wished setting, read in that order after the base chain.
 */
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;


namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.ElectronicKeys;

[SGUFISectionDataClass(SGUFISectionType.ElectronicKeys, 1, 9)]
public class SGUFISectionElectronicKeys_1_9 : SGUFISectionElectronicKeys_1_8
{
    public SGUFISectionElectronicKeys_1_9()
    {
    }

    /// <summary>
    /// Prepared Sequence Lock feature (Disabled, Enabled)
    /// </summary>
    public bool PreparedSeqLock { get; set; }

    /// <summary>
    /// Prepared Sequence Lock Wished feature (Disabled, Enabled)
    /// </summary>
    public bool PreparedSeqLockWished { get; set; }

    /// <inheritdoc/>
    public override void Read(ICustomStreamReader reader, SGUFIVersion version)
    {
        // Because 1.8 reads nothing itself, these booleans follow the 1.7 Reserved field directly
        // in the stream.
        base.Read(reader, version);

        if (!CanReadMoreFields(new SGUFIVersion(1, 9)))
        {
            return;
        }

        PreparedSeqLock = reader.ReadBoolean();
        PreparedSeqLockWished = reader.ReadBoolean();
    }

}
