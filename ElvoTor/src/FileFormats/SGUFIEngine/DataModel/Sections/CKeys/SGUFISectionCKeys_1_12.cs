/*
 * Extends the 1.11 CKeys layout with the integer PIDLatestUpgradeFW, read at version 1.12.
 */
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.CKeys
{
    [SGUFISectionDataClass(SGUFISectionType.CKeys, 1, 12)]
    public class SGUFISectionCKeys_1_12 : SGUFISectionCKeys_1_11
    {
        public int PIDLatestUpgradeFW { get; set; }

        public SGUFISectionCKeys_1_12() { }

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            // Runs every older read first, so the stream position sits after COptionsHW before
            // this integer is read.
            base.Read(reader, version);

            // Do not continue if no more fields no read
            if (!CanReadMoreFields(new SGUFIVersion(1, 12)))
                return;

            // Left at 0 when the 1.12 check fails.
            PIDLatestUpgradeFW = reader.ReadInteger();
        }

    }
}
