/*
 * Extends the 1.5 CKeys layout with two fields read at version 1.6: the string DestOrder, then the
 * boolean ServiceKeyWished.
 */
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.CKeys
{
    [SGUFISectionDataClass(SGUFISectionType.CKeys, 1, 6)]
    public class SGUFISectionCKeys_1_6 : SGUFISectionCKeys_1_5
    {
        public string DestOrder { get; set; }
        public bool ServiceKeyWished { get; set; }

        public SGUFISectionCKeys_1_6() { }

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);

            // Do not continue if no more fields no read
            if (!CanReadMoreFields(new SGUFIVersion(1, 6)))
                return;

            // One version check guards both reads, so either both are filled or both keep their
            // defaults (null and false).
            DestOrder = reader.ReadString();
            ServiceKeyWished = reader.ReadBoolean();
        }

    }
}
