/*
 * Extends the 1.2 section with home time zone and default DST settings. After the chain down to
 * 1.0 has read its fields, a passing CanReadMoreFields check for 1.3 reads a byte array, a flag
 * and two DateTime values, in that order.
 */
namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.SystemCLIQInfo;
using System;
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

// New fields model

[SGUFISectionDataClass(SGUFISectionType.SystemCLIQInfo, 1, 3)]
public class SGUFISectionSystemCLIQInfo_1_3 : SGUFISectionSystemCLIQInfo_1_2
{
    public byte[] HomeTimeZone { get; set; }
    public bool UseDefaultDST { get; set; }
    public DateTime DefaultDSTSummer { get; set; }
    public DateTime DefaultDSTWinter { get; set; }

    public override void Read(ICustomStreamReader reader, SGUFIVersion version)
    {
        base.Read(reader, version);
        if (!CanReadMoreFields(new SGUFIVersion(1, 3)))
        {
            return;
        }

        // HomeTimeZone is kept as raw bytes from ReadStringAsBytes, not as a string.
        HomeTimeZone = reader.ReadStringAsBytes();
        UseDefaultDST = reader.ReadBoolean();
        DefaultDSTSummer = reader.ReadDateTime();
        DefaultDSTWinter = reader.ReadDateTime();
    }
}
