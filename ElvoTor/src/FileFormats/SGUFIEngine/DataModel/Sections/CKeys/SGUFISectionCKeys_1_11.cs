/*
 * Extends the 1.10 CKeys layout with one field, COptionsHW, read at version 1.11.
 */
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.CKeys
{
    [SGUFISectionDataClass(SGUFISectionType.CKeys, 1, 11)]
    public class SGUFISectionCKeys_1_11 : SGUFISectionCKeys_1_10
    {
        public byte[] COptionsHW { get; set; }

        public SGUFISectionCKeys_1_11() { }

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);

            // Do not continue if no more fields no read
            if (!CanReadMoreFields(new SGUFIVersion(1, 11)))
                return;

            // Stored as a string in the stream but kept as raw bytes; stays null when the 1.11
            // check fails.
            COptionsHW = reader.ReadStringAsBytes();
        }

    }
}
