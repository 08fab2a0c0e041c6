/*
 * Extends the 1.7 CKeys layout with the boolean ASIC2, read at version 1.8.
 */
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.CKeys
{
    [SGUFISectionDataClass(SGUFISectionType.CKeys, 1, 8)]
    public class SGUFISectionCKeys_1_8 : SGUFISectionCKeys_1_7
    {
        public bool ASIC2 { get; set; }

        public SGUFISectionCKeys_1_8() { }

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            // The fields of every version up to 1.7 are consumed here before the single 1.8
            // boolean.
            base.Read(reader, version);

            // Do not continue if no more fields no read
            if (!CanReadMoreFields(new SGUFIVersion(1, 8)))
                return;

            // False both when stored as false and when CanReadMoreFields rejects 1.8.
            ASIC2 = reader.ReadBoolean();
        }
    }
}
