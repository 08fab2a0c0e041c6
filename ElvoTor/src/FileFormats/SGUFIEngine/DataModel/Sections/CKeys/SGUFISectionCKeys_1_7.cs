/*
 * Extends the 1.6 CKeys layout with the boolean ServiceKey, read at version 1.7.
 */
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.CKeys
{
    [SGUFISectionDataClass(SGUFISectionType.CKeys, 1, 7)]
    public class SGUFISectionCKeys_1_7 : SGUFISectionCKeys_1_6
    {
        public bool ServiceKey { get; set; }

        public SGUFISectionCKeys_1_7() { }

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);

            // Do not continue if no more fields no read
            if (!CanReadMoreFields(new SGUFIVersion(1, 7)))
                return;

            // Read right after ServiceKeyWished. A failed check leaves it false, and that looks
            // the same as a stored false.
            ServiceKey = reader.ReadBoolean();
        }
    }
}
