/*
 * Adds to the 1.1 layout the person ID and the date tied to a missing key. They are read as an
 * integer and then a date, after the base chain has consumed the older fields.
 */
using System;

using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;


namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.ElectronicKeys;

[SGUFISectionDataClass(SGUFISectionType.ElectronicKeys, 1, 2)]
public class SGUFISectionElectronicKeys_1_2 : SGUFISectionElectronicKeys_1_1
{
    public SGUFISectionElectronicKeys_1_2()
    {
    }

    /// <summary>
    /// Person with missing key.
    /// </summary>
    public int IDPersonMissingKey { get; set; }

    /// <summary>
    /// Date when the key has been defined as missed.
    /// </summary>
    public DateTime DateMissingKey { get; set; }

    /// <inheritdoc/>
    public override void Read(ICustomStreamReader reader, SGUFIVersion version)
    {
        base.Read(reader, version);

        // If the check fails, IDPersonMissingKey keeps its default of 0 and DateMissingKey keeps
        // DateTime.MinValue, the default DateTime.
        if (!CanReadMoreFields(new SGUFIVersion(1, 2)))
        {
            return;
        }

        IDPersonMissingKey = reader.ReadInteger();
        DateMissingKey = reader.ReadDateTime();
    }

}
