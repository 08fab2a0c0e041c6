/*
 * Reads a version 1.0 security section. After base.Read and the CanReadMoreFields check, it takes
 * a byte array through ReadStringAsBytes and then a filename string, in that order.
 */
namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Security;
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

// New fields model

[SGUFISectionDataClass(SGUFISectionType.Security, 1, 0)]
public class SGUFISectionSecurity_1_0 : SGUFISectionData
{
    public byte[] Data { get; set; }    // BLOB
    public string Filename { get; set; }

    public override void Read(ICustomStreamReader reader, SGUFIVersion version)
    {
        base.Read(reader, version);
        if (!CanReadMoreFields(new SGUFIVersion(1, 0)))
        {
            return;
        }

        // Data must be read before Filename to match the stored order.
        Data = reader.ReadStringAsBytes();

        this.Filename = reader.ReadString();
    }
}
