/*
 * Adds the integer IKNTransID on top of the 1.15 CKeys layout; this is the type the CKeys
 * post-reader casts to.
 */
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.CKeys
{
    [SGUFISectionDataClass(SGUFISectionType.CKeys, 1, 16)]
    public class SGUFISectionCKeys_1_16 : SGUFISectionCKeys_1_15
    {
        public int IKNTransID { get; set; }

        public SGUFISectionCKeys_1_16() { }

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);

            // Do not continue if no more fields no read
            if (!CanReadMoreFields(new SGUFIVersion(1, 16)))
                return;

            // Left at 0 when CanReadMoreFields rejects 1.16, so an object of this type can still
            // hold an older section.
            IKNTransID = reader.ReadInteger();

        }
    }
}
